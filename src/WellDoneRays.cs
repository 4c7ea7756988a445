using UnityEngine;

/// <summary>
/// The rays behind the level-complete message, hidden until shown.
/// </summary>
public class WellDoneRays : MonoBehaviour
{
    public void Show()
    {
        gameObject.SetActive(true);
    }
}
