using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the popups. An open popup is on a stack, so the back key closes the top one.
/// </summary>
public class Popup : MonoBehaviour
{
    private static readonly List<Popup> openPopups = new List<Popup>();

    public static bool IsPopupOpen()
    {
        return openPopups.Count > 0;
    }

    public static void CloseTopPopup()
    {
        openPopups[openPopups.Count - 1].Close();
    }

    protected virtual void OnEnable()
    {
        openPopups.Add(this);
    }

    protected virtual void OnDisable()
    {
        openPopups.Remove(this);
    }

    public virtual void Close()
    {
        Destroy(gameObject);
    }
}
