// Stand-in for the ads service. There is no ad network here: an interstitial is recorded with the
// Model, closes at once and its callback runs.
using UnityEngine;

public class AdvertisingManager
{
    public static readonly AdvertisingManager Manager = new AdvertisingManager();

    public void Initialise()
    {
    }

    public void ShowInterstitial(Transform _parent, OnCallback _onClosed)
    {
        Debug.Log("ShowInterstitial");
        Model.Instance.ShownInterstitial();
        _onClosed();
    }
}
