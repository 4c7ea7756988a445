/*
 * Runs the level-complete popup. Initialize fills the title, a random well-done sprite, the pack
 * name and the reward texts, drops the rate button once rating has been used, and hides every
 * button when an interstitial may be shown. When the show animation ends, the buttons come back at
 * once for a no-ads purchase; otherwise they return when the ad callback or a two-second timer
 * fires, whichever is first. Next pays the reward through a coin animation and then calls
 * NextScene, which picks the scene from the next-level type. The static isOpen is set in Awake and
 * cleared in Close.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class LevelCompletePopup : MonoBehaviour
{
    /// <summary>
    /// True from Awake until Close runs. Close only clears this flag and does not destroy the
    /// popup.
    /// </summary>
    public static bool isOpen = false;

    public GameObject btnNext = null;
    public GameObject btnRate = null;
    public GameObject btnClose = null;
    public GameObject btnSkip = null;

    public GameObject nextCoin = null;
    public GameObject rateCoin = null;

    [SerializeField]
    Text txtNextReward = null;
    public Text txtRateReward = null;

    public Text txtTitle = null;
    public Text txtPackName = null;

    public AudioClip levelComplete = null;
    public WellDoneRays wellDoneRays = null;
    public Image wellDoneMessage = null;
    public List<Sprite> wellDoneMessages = null;

    [SerializeField]
    int m_reward = 0;

    /// <summary>
    /// Non-null only while an interstitial is pending. Update advances it, and ReshowButtons clears
    /// it.
    /// </summary>
    Timer m_interstitialCompleteTimer = null;

    private void OnEnable()
    {
        // OnEnable shows every button, so the hiding in Initialize holds only because Initialize
        // runs after the popup is enabled.
        ReshowButtons();
    }

    public void Awake()
    {
        isOpen = true;
    }

    public void Initialize(string _title, int _reward)
    {
        txtTitle.text = _title;

        if (wellDoneMessage != null && wellDoneMessages != null)
        {
            // The integer Range excludes its upper bound, so the index stays inside the list.
            int index = UnityEngine.Random.Range(0, wellDoneMessages.Count);
            wellDoneMessage.sprite = wellDoneMessages[index];
        }

        m_reward = _reward;

        if (txtPackName != null)
        {
            PackData packData = Model.Instance.GetSelectedPack();
            txtPackName.text = packData.name;
        }

        if (txtNextReward != null)
        {
            Debug.Log("setting text for next reward: " + m_reward);
            txtNextReward.text = m_reward.ToString();
        }

        if (btnRate != null)
        {
            txtRateReward.text = Model.Instance.GetRateReward().ToString();

            if (Model.Instance.HasRateUsed())
            {
                btnRate.SetActive(false);
                // Moves Next halfway toward Rate's position so it takes the centre spot. With Next
                // at x -100 and Rate at x 100, Next ends at x 0.
                btnNext.transform.localPosition += (btnRate.transform.localPosition - btnNext.transform.localPosition) * 0.5f;
                // Clearing the reference makes every later step here and in ReshowButtons skip the
                // rate button.
                btnRate = null;
            }
        }

        // All buttons stay hidden while an ad may appear, until OnAnimationShowComplete brings
        // them back.
        if(Model.Instance.CanShowInterstitial())
        {
            if(btnNext != null)
            {
                btnNext.SetActive(false);
            }
            if (btnRate != null)
            {
                btnRate.SetActive(false);
            }
            if (btnClose != null)
            {
                btnClose.SetActive(false);
            }
            if (btnSkip != null)
            {
                btnSkip.SetActive(false);
            }
        }
    }

    void Update()
    {
        // When the timer reports expiry, the buttons return even if the ad callback never arrives.
        if(m_interstitialCompleteTimer != null && m_interstitialCompleteTimer.Update(Time.deltaTime))
        {
            ReshowButtons();
        }
    }

    public void OnAnimationShowComplete()
    {
        if(wellDoneRays != null)
        {
            wellDoneRays.Show();
        }

        // Players who bought no-ads get their buttons back at once, and no ad is requested.
        if(Singleton<IAPManager>.Instance.IsPurchased(IAP.IAPKey.iap_noads))
        {
            ReshowButtons();
            return;
        }

        if(Model.Instance.CanShowInterstitial())
        {
            // The two-second timer backs up the ad's completion callback; whichever fires first
            // restores the buttons.
            m_interstitialCompleteTimer = new Timer(2.0f);
            AdvertisingManager.Manager.ShowInterstitial(GameObject.Find("Canvas").transform, delegate ()
            {
                ReshowButtons();
            });
        }       
    }

    void ReshowButtons()
    {
        if (btnNext != null)
        {
            btnNext.SetActive(true);
        }
        // Rating use is checked again here, because it may have changed since Initialize.
        if (btnRate != null && !Model.Instance.HasRateUsed())
        {
            btnRate.SetActive(true);
        }
        if (btnClose != null)
        {
            btnClose.SetActive(true);
        }
        if (btnSkip != null)
        {
            btnSkip.SetActive(true);
        }

        // Clearing the timer stops Update from restoring the buttons a second time.
        m_interstitialCompleteTimer = null;
    }

    public void OnAnimationPlayIntroSFX()
    {
        SoundManager.Instance.ChangeMusicVolume(levelComplete.length, 0.1f);
        SoundManager.Instance.PlayOneShot(levelComplete);
    }

    public void OnButtonClosePressed()
    {
        GameUtils.Log("OnButtonClosePressed");
        SceneTransition.Instance.TransitionToScene("scene_levels");
        Close();
    }

    void SpawnReward(GameObject _coin, int _coinValue, OnCallback _callback)
    {
        // The coin animation is parented to Canvas at the coin icon's position and heads for the
        // top_coins panel. The static coin icon is then hidden.
        GameObject coinPrefab = Instantiate(Resources.Load<GameObject>("prefabs/coin_animation"));
        coinPrefab.transform.SetParent(GameObject.Find("Canvas").transform);
        coinPrefab.transform.localScale = Vector3.one;
        coinPrefab.transform.position = _coin.transform.position;

        CoinRewardAnimation animation = coinPrefab.GetComponent<CoinRewardAnimation>();
        animation.Initialize(GameObject.Find("top_coins").GetComponent<CoinPanel>(), _coinValue, _callback);

        _coin.SetActive(false);
    }

    public void OnButtonNextPressed()
    {
        GameUtils.Log("OnButtonNextPressed");
        // Every selectable in the UI is made non-interactive so no second press can land during
        // the animation. The coins are credited in the model before the animation starts.
        if(m_reward > 0 && nextCoin != null)
        {
            var list = UnityEngine.UI.Selectable.allSelectables;
            foreach(var item in list)
            {
                item.interactable = false;
            }

            Model.Instance.EarnCoins(m_reward);
            SpawnReward(nextCoin, m_reward, delegate ()
            {
                // The scene changes only when the coin animation calls back.
                NextScene();
            });
        }
        else
        {
            NextScene();
        }
    }

    public void OnButtonSkipPressed()
    {
        GameUtils.Log("OnButtonSkipPressed");
        NextScene();
    }

    public void OnButtonRatePressed()
    {
        GameUtils.Log("OnButtonRatePressed");
        btnRate.SetActive(false);
        GameUtils.ShowRateMe();
    }

    void NextScene()
    {
        // The next-level type is read before the selection is advanced.
        Model.NextLevelType nextLevelType = Model.Instance.GetNextLevelType();
        Model.Instance.SelectNextLevel();

        // A special level opens the level scene like a normal one.
        if(nextLevelType == Model.NextLevelType.NORMAL_LEVEL || nextLevelType == Model.NextLevelType.SPECIAL_LEVEL)
        {
            SceneTransition.Instance.TransitionToScene("scene_level");
            Close();
        }
        else if(nextLevelType == Model.NextLevelType.NEW_PACK)
        {
            SceneTransition.Instance.TransitionToScene("scene_levels");
            Close();
        }
        else
        {
            // Every other type leads to the packs screen; COMPLETE also sets the flag to show more
            // levels there.
            if(nextLevelType == Model.NextLevelType.COMPLETE)
            {
                Model.Instance.SetWaitingToShowMoreLevels();
            }

            SceneTransition.Instance.TransitionToScene("scene_packs");
            Close();
        }
    }

    void Close()
    {
        GameUtils.Log("Level complete close");
        // Only the static flag is cleared; the scene transition above replaces the popup.
        isOpen = false;
    }
}
