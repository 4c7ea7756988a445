/*
 * Shows a house ad on a RawImage, fetching the ad for slotName from
 * PluginInterface.HouseAdInstance each time the object is enabled. A missing ad, or one whose URL
 * equals this app's identifier, makes the object deactivate itself; otherwise SetAdvert stores the
 * ad and shows its texture. Click forwards to the stored ad, or opens defaultLocationAndroid when
 * none is stored.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

[RequireComponent(typeof(RawImage))]
public class AVAdRenderer : MonoBehaviour {

    public string defaultLocationAndroid;
    public string defaultLocationAmazon;
    public string defaultLocationWP8;
    public string defaultLocationW8;
    public string defaultLocationWeb;
    public string defaultLocationIos;

/**
 * Add your ad slot ids here to request default ads
 */
    public string slotName;

    public Texture Default;


    private AVHouseAd advert; // The active ad loaded for the slotName

	void Start () {
	
	}

    /**
     * When this item is viewed
     */
    void OnEnable()
    {

        string applicationID = Application.identifier;
        AVHouseAd _advert =    PluginInterface.HouseAdInstance.GetAdFromSlot(slotName);
        // The null check comes first so that adURL is only read on a real ad; an ad linking to the
        // running app itself is hidden.
        if (_advert == null || _advert.adURL.Equals(applicationID))
        {
            gameObject.SetActive(false);
            return;
        }
       
        if (  _advert == null || _advert.adURL.Equals(applicationID))
        {
            Debug.Log("Application ID URL and Ad URL are same ");
            advert = null;
        }
        else
        {
            SetAdvert(_advert);
        }


    }

    internal void SetAdvert(AVHouseAd _advert)
    {
     
       
      Debug.Log("Setting image " + _advert.image + " , " + _advert.slotId);
      advert = _advert;

       // When the ad has no image, the RawImage keeps whatever texture it already had.
       if (advert != null && advert.image != null)
        {
            Debug.Log("Setting image " + advert.image);
            GetComponentInChildren<RawImage>().texture = advert.image;
        }
       else
       {
       }

    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
    
    public void Click()
    {
        Debug.Log("Advert clicked");
        if(advert != null)
        {
            advert.AdvertPressed();
        }
        else
        {
            Debug.Log("open default Ad");
            // The Android default location is used here on every platform.
            Application.OpenURL(defaultLocationAndroid);
        }
    }
}
