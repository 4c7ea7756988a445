// Stand-in for the device's notifications service: there is no device here.
using UnityEngine;

public class NotificationsManager : MonoBehaviour
{
    public void Create()
    {
    }
}
