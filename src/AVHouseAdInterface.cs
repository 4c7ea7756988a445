using UnityEngine;

internal class AVHouseAdInterface 
{
	
	public static void OpenHouseAdUrl(string urlLink, string fromSlotId)
	{
#if !UNITY_EDITOR && UNITY_IOS
		AVPluginInterface.AVOpenHouseAdUrl(urlLink, fromSlotId);
#elif UNITY_EDITOR || !UNITY_IOS
        Debug.Log("Open advert");
        Application.OpenURL(urlLink);
#endif
	}
	
	public static void OpenMoreGamesPage()
	{
	}
}
