using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 1 to 9, through the player's scenes and prefabs and its commands.
/// </summary>
public class PlayerTests
{
    public PlayerTests()
    {
        Engine.Clear();
    }

    static bool Shown(string _name)
    {
        return GameObject.Find(_name) != null;
    }

    static string TextOf(string _name)
    {
        return GameObject.Find(_name).GetComponent<Text>().text;
    }

    static void Key(KeyCode _key)
    {
        Engine.PressKey(_key);
        // Each input is followed by one Program.Step so the next assert sees its effect.
        Program.Step();
    }

    static void Click(string _name, int _index = 1)
    {
        // _index picks among objects sharing the name, counting from 1; a locked button makes
        // Program.Click return false.
        Assert.True(Program.Click(_name, _index), "can't click " + _name);
        Program.Step();
    }

    static AudioSource Music()
    {
        // The music source is taken to be the last AudioSource on the SoundManager's object.
        return SoundManager.Instance.gameObject.m_components.OfType<AudioSource>().Last();
    }

    static string Printed(Action _action)
    {
        TextWriter output = Console.Out;
        StringWriter writer = new StringWriter();
        Console.SetOut(writer);
        // Console.Out is restored in finally so that a failing action does not leave later tests'
        // output captured.
        try
        {
            _action();
        }
        finally
        {
            Console.SetOut(output);
        }
        return writer.ToString();
    }

    /// <summary>
    /// Launches with the given launch count behind it and the last daily reward that many hours ago.
    /// </summary>
    static void Launch(int _earlierLaunches, int _hoursSinceDailyReward)
    {
        // appOpen holds the launches before this one, so 2 makes this the third launch.
        PlayerPrefs.SetInt("appOpen", _earlierLaunches);
        PlayerPrefs.SetString("lastDailyReward", DateTime.Now.AddHours(-_hoursSinceDailyReward).ToFileTimeUtc().ToString());
        Program.Start();
    }

    static void PlayFirstLevel()
    {
        Program.Start();
        Click("btnPlay");
        Click("btnSolve");
    }

    [Fact]
    public void StartPlaysMusicAndShowsDailyRewardThenRateMe()
    {
        Launch(2, 30);
        Assert.True(Music().isPlaying);
        Assert.Equal("music_menus", Music().clip.name);
        // The label counts from one: day index 0 shows as DAY 1.
        Assert.Equal("DAY 1", TextOf("txtDay"));
        Assert.False(Shown("rateus"));
        Click("btnClaim");
        Assert.False(Shown("daily_rewards"));
        Assert.True(Shown("rateus"));
        Assert.Equal(1, Model.Instance.GetCurrentDailyRewardDay());
        // A pause and resume after the claim must not bring the daily reward back.
        Engine.ApplicationPause(true);
        Engine.ApplicationPause(false);
        Program.Step();
        Assert.False(Shown("daily_rewards"));
    }

    [Fact]
    public void RateMeAloneFromTheThirdLaunchAndDailyRewardAgainOnResume()
    {
        Launch(1, 0);
        Assert.False(Shown("rateus"));
        Engine.Clear();
        // The third launch shows rate-me, and with the reward claimed 0 hours ago the daily reward
        // stays hidden.
        Launch(2, 0);
        Assert.True(Shown("rateus"));
        Assert.False(Shown("daily_rewards"));

        Engine.Clear();
        Launch(0, 30);
        // Escape closes the unclaimed daily reward, and a resume brings it back.
        Key(KeyCode.Escape);
        Assert.False(Shown("daily_rewards"));
        Engine.ApplicationPause(false);
        Program.Step();
        Assert.True(Shown("daily_rewards"));
    }

    [Fact]
    public void MainMenuButtonsAndCoinAnimation()
    {
        Program.Start();
        foreach (string button in new[] { "btnSettings", "btnShop", "btnInfo" })
        {
            Click(button);
            // Each popup is named after its button without "btn" and in lower case: btnSettings
            // opens "settings".
            Assert.True(Shown(button.Substring(3).ToLowerInvariant()));
            Click("btnClose");
        }
        Assert.Equal("Main menu", ShopPopup.trackingBoughtFrom);
        Key(KeyCode.Space);
        Assert.Equal("+5", TextOf("txtValue"));
        // The wait outlasts the coin animation shown for the +5.
        Program.Wait(0.6f);
        Assert.False(Shown("coin_animation"));
        Click("btnPlay");
        Assert.Equal("Level 1", TextOf("txtLevel"));
    }

    [Fact]
    public void BackKeyAsksBeforeLeavingAndGoesBackThroughTheMenus()
    {
        Program.Start();
        Key(KeyCode.Escape);
        Assert.Equal("LEAVING?", TextOf("txtTitle"));
        Click("btnNo");
        Assert.False(Shown("generic_popup_question"));
        Assert.False(Engine.hasQuit);

        SceneTransitionTo("scene_levels");
        Assert.True(Shown("tutorial_nextlevel"));
        // While the tutorial is open, Escape does not leave the level menu.
        Key(KeyCode.Escape);
        Assert.True(Shown("LevelMenu"));
        Click("btnTutorialOk");
        Key(KeyCode.Escape);
        Assert.True(Shown("PackMenu"));
        Key(KeyCode.Escape);
        Assert.True(Shown("MainMenu"));

        Key(KeyCode.Escape);
        Click("btnYes");
        Assert.True(Engine.hasQuit);
    }

    static void SceneTransitionTo(string _scene)
    {
        SceneTransition.Instance.TransitionToScene(_scene);
        Program.Step();
    }

    [Fact]
    public void PackMenuShowsRanksAndOpensOnlyUnlockedPacks()
    {
        Program.Start();
        SceneTransitionTo("scene_packs");
        Assert.Equal(new[] { "APPRENTICE", "BAKER" }, Panels());
        // The count comes from the pack maximum of 5.
        Assert.Equal("5 DESSERTS MAX", TextOf("txtDessertCount"));
        Assert.False(Program.Click("pack_button", 2));
        Click("pack_button", 1);
        Assert.True(Shown("LevelMenu"));

        Model.Instance.SetWaitingToShowMoreLevels();
        SceneTransitionTo("scene_packs");
        Assert.Equal("MORE LEVELS", GameObject.Find("generic_popup").GetComponent<GenericPopup>().txtTitle.text);
        Click("btnOk");
        Assert.False(Model.Instance.WaitingToShowMoreLevels());
    }

    static string[] Panels()
    {
        return Engine.s_objects.Where(o => o.name == "adjustable_panel").Select(o => o.GetComponent<AdjustablePanel>().txtTitle.text).ToArray();
    }

    [Fact]
    public void LevelMenuShowsThePackAndOpensOnlyUnlockedLevels()
    {
        Program.Start();
        SceneTransitionTo("scene_levels");
        Click("btnTutorialOk");
        Assert.True(Model.Instance.IsTutorialComplete("tutorial_level"));
        LevelButton[] buttons = Engine.s_objects.Select(o => o.GetComponent<LevelButton>()).Where(b => b != null).ToArray();
        Assert.Equal(new[] { "Level 1", "Special Level", "Level 2" }, buttons.Select(b => b.txtLevel.text));
        Assert.Equal("NOT SOLVED", buttons[0].txtSolved.text);
        Assert.Equal(3, buttons[0].cupCake.transform.childCount);
        Assert.False(buttons[1].cupCake.gameObject.activeSelf);
        // Locked levels show their label at alpha 0.4; the special level has no cupcakes.
        Assert.Equal(0.4f, buttons[2].txtLevel.color.a);
        Assert.False(Program.Click("level_button", 2));
        Click("level_button", 1);
        Assert.Equal("Level 1", TextOf("txtLevel"));
    }

    [Fact]
    public void LevelCompleteRewardsAndGoesOnByTheNextLevelType()
    {
        PlayFirstLevel();
        Assert.Equal("10", TextOf("txtNextReward"));
        Assert.Equal("COOKIES", TextOf("txtPackName"));
        Assert.True(Shown("wellDoneRays"));
        Assert.Contains("OpenURL", Printed(() => Click("btnRate")));
        Assert.False(Shown("btnRate"));
        Click("btnNext");
        // The wait covers the coin animation before the totals are read.
        Program.Wait(0.6f);
        Assert.Equal(60, Model.Instance.GetCoins());
        Assert.Equal("60", TextOf("top_coins"));
        Assert.Equal("Special Level", TextOf("txtLevel"));

        // Rate is hidden once used; Skip goes on one level, and a new pack opens its level list.
        Click("btnSolve");
        Assert.False(Shown("btnRate"));
        Click("btnSkip");
        Assert.Equal("Level 2", TextOf("txtLevel"));
        Click("btnSolve");
        Click("btnSkip");
        Assert.True(Shown("LevelMenu"));
        Assert.Equal("l_2_1", Model.Instance.GetSelectedLevel().identifier);

        Model.Instance.SetSelectedRank("rank_2");
        Model.Instance.SetSelectedPack("pack_3");
        Model.Instance.SetSelectedLevel("l_3_2");
        SceneTransitionTo("scene_level");
        Click("btnSolve");
        Click("btnClose");
        Assert.True(Shown("LevelMenu"));
        SceneTransitionTo("scene_level");
        Click("btnSolve");
        // Next after the last level of the last pack returns to the pack menu with a popup.
        Click("btnNext");
        Program.Wait(0.6f);
        Assert.True(Shown("PackMenu"));
        Assert.True(Shown("generic_popup"));
    }

    [Fact]
    public void InterstitialHidesTheButtonsUntilItCloses()
    {
        Program.Start();
        // Completing l_1_3 unlocks pack_2, the first point at which an interstitial may show.
        Model.Instance.SetSelectedLevel("l_1_3");
        Model.Instance.CurrentLevelComplete();
        GameObject popup = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("prefabs/level_complete"));
        LevelCompletePopup levelComplete = popup.GetComponent<LevelCompletePopup>();
        levelComplete.Initialize("Level 2", 12);
        // Next and Skip stay hidden until the show animation ends and the interstitial has had its
        // chance.
        Assert.False(levelComplete.btnNext.activeSelf);
        Assert.False(levelComplete.btnSkip.activeSelf);
        Assert.Contains("ShowInterstitial", Printed(levelComplete.OnAnimationShowComplete));
        Assert.True(levelComplete.btnNext.activeSelf);
        Assert.True(levelComplete.btnRate.activeSelf);
        Assert.False(Model.Instance.CanShowInterstitial());
    }

    [Fact]
    public void SoundFollowsTheSettingsAndTheDuckFadesBack()
    {
        PlayFirstLevel();
        // Solving a level ducks the music to 0.1, and over about 2.6 s it fades back to 1.
        Assert.Equal(0.1f, Music().volume);
        Program.Wait(1.6f);
        Assert.True(Music().volume > 0.1f && Music().volume < 1.0f);
        Program.Wait(1.0f);
        Assert.Equal(1.0, Music().volume, 3);
        // A new duck during the fade back holds its own volume.
        SoundManager.Instance.ChangeMusicVolume(1.0f, 0.1f);
        Program.Wait(1.6f);
        // A duck started during the fade back holds its own volume instead of being overwritten by
        // the fade.
        SoundManager.Instance.ChangeMusicVolume(2.0f, 0.2f);
        Program.Wait(0.1f);
        Assert.Equal(0.2f, Music().volume);

        Model.Instance.SetMusicEnabled(false);
        Assert.False(Music().isPlaying);
        Model.Instance.SetMusicEnabled(true);
        Assert.True(Music().isPlaying);
        SoundManager.Instance.Pause();
        SoundManager.Instance.Unpause();
        Assert.True(Music().isPlaying);

        AudioClip clip = Resources.Load<AudioClip>("sounds/effect");
        Model.Instance.SetSFXEnabled(false);
        // With sound effects off, PlayOneShot prints nothing.
        Assert.DoesNotContain("PlayOneShot", Printed(() => SoundManager.Instance.PlayOneShot(clip)));
        Model.Instance.SetSFXEnabled(true);
        Assert.Contains("PlayOneShot effect", Printed(() => SoundManager.Instance.PlayOneShot(clip)));
    }

    [Fact]
    public void HouseAdShowsAnotherGamesAdAndHidesItsOwn()
    {
        Program.Start();
        Assert.Equal("othergame", GameObject.Find("house_ad").GetComponent<RawImage>().texture.name);
        Assert.Contains("OpenURL com.example.othergame", Printed(() => Click("btnAd")));
        Click("btnAdClose");
        Assert.False(Shown("house_ad"));

        // An ad whose URL is this game's own identifier is never shown.
        PluginInterface.HouseAdInstance.SetAdForSlot(Scenes.houseAdSlot, new AVHouseAd { adURL = Application.identifier });
        SceneTransitionTo("scene_mainmenu");
        Assert.False(Shown("house_ad"));
    }

    [Fact]
    public void SpinnerTurnsEveryFifthOfASecond()
    {
        Program.Start();
        Click("btnShop");
        Program.Wait(0.2f);
        // One fifth of a second is exactly one spinner step.
        Assert.Equal(315.0f, GameObject.Find("spinner").transform.eulerAngles.z);
    }
}
