/*
 * Drives the main menu. Start keeps the screen awake, starts the shared services, and then shows
 * either the daily rewards or the rate-me popup; when daily rewards show, rate-me is checked again
 * only after they close. ShowPopup loads any prefab from Resources under Canvas with zero offsets.
 * Escape closes the top popup or asks for confirmation before leaving. Resuming the app offers
 * daily rewards again, but only after Start has finished.
 */
using UnityEngine;


public class MainMenu : MonoBehaviour
{
    RectTransform canvasRectTransform = null;

    [SerializeField]
    RectTransform mainCanvas = null;

    [SerializeField]
    RectTransform settings = null;

    [SerializeField]
    RectTransform info = null;

    /// <summary>
    /// Guards OnApplicationPause so it cannot open popups before Start has started the services.
    /// </summary>
    private bool m_hasFinishedStart = false;

    string m_rateMePrefab = "prefabs/rateus";

    RectTransform CanvasRectTransform
    {
        get
        {
            if (canvasRectTransform == null)
            {
                return canvasRectTransform = GameUtils.GetCanvasRectTransform(mainCanvas);
            }

            return canvasRectTransform;
        }
    }

    void Start()
    {
        // Keeps the display from dimming or sleeping while the app runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        SceneTransition.Instance.Load();
        Analytics.Manager.Load();
        SoundManager.Instance.Initialize();
        AdvertisingManager.Manager.Initialise();
        Singleton<NotificationsManager>.Instance.Create();
        Singleton<IAPManager>.Instance.Create();
        PluginInterface.AdmobConsentInstance.Create();

        // Only one popup opens at launch. If daily rewards show, the rate-me check moves to their
        // close callback.
        if (Model.Instance.CanShowDailyReward())
        {
            ShowDailyRewards();
        }
        else if (Model.Instance.CanShowRateMePopup())
        {
            ShowPopup(m_rateMePrefab);
        }

        m_hasFinishedStart = true;
    }

    void Update()
    {
        // Space spawns a 5-coin reward animation at a fixed screen position with no completion
        // callback.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            GameObject coinPrefab = Instantiate(Resources.Load<GameObject>("prefabs/coin_animation"));
            coinPrefab.transform.SetParent(GameObject.Find("Canvas").transform);
            coinPrefab.transform.localScale = Vector3.one;
            coinPrefab.transform.position = new Vector3(300, 300);

            CoinRewardAnimation animation = coinPrefab.GetComponent<CoinRewardAnimation>();
            animation.Initialize(GameObject.Find("top_coins").GetComponent<CoinPanel>(), 5, null);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Popup.IsPopupOpen())
            {
                Popup.CloseTopPopup();
            }
            else
            {
                GameObject popup = Instantiate(Resources.Load<GameObject>("prefabs/generic_popup_question"));
                popup.transform.SetParent(GameObject.Find("Canvas").transform);
                popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                RectTransform rectTransform = popup.GetComponent<RectTransform>();
                rectTransform.offsetMin = new Vector2(0.0f, 0.0f);
                rectTransform.offsetMax = new Vector2(0.0f, 0.0f);

                GenericPopup genericPopup = popup.GetComponent<GenericPopup>();
                genericPopup.Initialize("LEAVING?", "Are you sure you want to leave?", delegate (bool success)
                {
                    if (success)
                    {
                        // On Android, confirming sends the activity to the background through
                        // moveTaskToBack instead of quitting. Other platforms call
                        // Application.Quit.
                        if (Application.platform == RuntimePlatform.Android)
                        {
                            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                            AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                            activity.Call<bool>("moveTaskToBack", true);
                        }
                        else
                        {
                            Application.Quit();
                        }
                    }
                });
            }
        }
    }

    public void OnButtonPlayPressed()
    {
        SceneTransition.Instance.TransitionToScene("scene_level");
    }

    public void OnButtonSettingsPressed()
    {
        GameUtils.Log("OnButtonSettingsPressed");

        ShowPopup("prefabs/settings");
    }

    public void OnButtonShopPressed()
    {
        GameUtils.Log("OnButtonShopPressed");

        ShopPopup.trackingBoughtFrom = "Main menu";
        ShowPopup("prefabs/shop");
    }

    public void OnButtonInfoPressed()
    {
        GameUtils.Log("OnButtonInfoPressed");

        ShowPopup("prefabs/info");
    }

    void ShowDailyRewards()
    {
        GameUtils.Log("ShowDailyRewards");

        GameObject popup = Instantiate(Resources.Load<GameObject>("prefabs/daily_rewards"));
        popup.transform.SetParent(GameObject.Find("Canvas").transform);
        popup.transform.localScale = Vector3.one;

        RectTransform rectTransform = popup.GetComponent<RectTransform>();
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;

        // Rate-me eligibility is checked when the rewards popup closes, not when it opens.
        popup.GetComponent<DailyRewards>().RegisterForClose(delegate ()
        {
            if(Model.Instance.CanShowRateMePopup())
            {
                ShowPopup(m_rateMePrefab);
            }
        });
    }

    /// <summary>
    /// Static so callers need no menu instance. Zero offsets make the popup's rect match its anchor
    /// box inside Canvas.
    /// </summary>
    public static void ShowPopup(string _prefab)
    {
        GameObject popup = Instantiate(Resources.Load<GameObject>(_prefab));
        popup.transform.SetParent(GameObject.Find("Canvas").transform);
        popup.transform.localScale = Vector3.one;

        RectTransform rectTransform = popup.GetComponent<RectTransform>();
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;
    }

    public void OnApplicationPause(bool state)
    {
        // Runs only on resume (state false), and only once Start has completed.
        if(state || !m_hasFinishedStart)
        {
            return;
        }

        // The isOpen check keeps a second rewards popup from opening. This path does not chain the
        // rate-me popup.
        if (Model.Instance.CanShowDailyReward() && !DailyRewards.isOpen)
        {
            ShowPopup("prefabs/daily_rewards");
        }
    }
}
