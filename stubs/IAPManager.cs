// Stand-in for the billing service: there is no store here, so nothing is ever purchased.
using UnityEngine;

public class IAP
{
    public enum IAPKey
    {
        iap_noads
    }
}

public class IAPManager : MonoBehaviour
{
    public void Create()
    {
    }

    public bool IsPurchased(IAP.IAPKey _key)
    {
        return false;
    }
}
