using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the player's coins; refreshed when a coin animation reaches it.
/// </summary>
public class CoinPanel : MonoBehaviour
{
    public Text txtCoins = null;

    void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        txtCoins.text = Model.Instance.GetCoins().ToString();
    }
}
