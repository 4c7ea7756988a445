// Stand-in for the maker's native plugin (house ads, ad consent, the mobile-ads banner). There is
// no device or ad server here: the host sets the house ad of a slot, the rest does nothing.
using System.Collections.Generic;
using UnityEngine;

public static class PluginInterface
{
    public static readonly HouseAds HouseAdInstance = new HouseAds();

    public static readonly AdmobConsent AdmobConsentInstance = new AdmobConsent();

    public static readonly MobileAds MobileAdsInstance = new MobileAds();

    public class HouseAds
    {
        private readonly Dictionary<string, AVHouseAd> m_ads = new Dictionary<string, AVHouseAd>();

        public void SetAdForSlot(string _slot, AVHouseAd _ad)
        {
            m_ads[_slot] = _ad;
        }

        public AVHouseAd GetAdFromSlot(string _slot)
        {
            AVHouseAd ad;
            return m_ads.TryGetValue(_slot, out ad) ? ad : null;
        }
    }

    public class AdmobConsent
    {
        public void Create()
        {
        }
    }

    public class MobileAds
    {
        public void HideBanner()
        {
            Debug.Log("HideBanner");
        }
    }
}

/// <summary>
/// One house ad: the slot it is shown in, the page it opens and its image.
/// </summary>
public class AVHouseAd
{
    public string slotId;

    public string adURL;

    public Texture image;

    public void AdvertPressed()
    {
        AVHouseAdInterface.OpenHouseAdUrl(adURL, slotId);
    }
}
