using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Job 10: Model's calls over content.json and PlayerPrefs; a new launch is Model's object destroyed.
/// </summary>
public class ModelTests
{
    /// <summary>
    /// Model.Instance and PlayerPrefs are shared statics, so every test starts from Engine.Clear()
    /// and the assembly turns off parallel runs.
    /// </summary>
    public ModelTests()
    {
        Engine.Clear();
    }

    static Model Relaunch()
    {
        // The Instance read after this is built afresh, so later asserts see only what the old
        // Model saved.
        UnityEngine.Object.Destroy(Model.Instance.gameObject);
        return Model.Instance;
    }

    static void Select(string _rank, string _pack, string _level)
    {
        Model.Instance.SetSelectedRank(_rank);
        Model.Instance.SetSelectedPack(_pack);
        Model.Instance.SetSelectedLevel(_level);
    }

    [Fact]
    public void UnlockChainRunsThroughSpecialLevelPackAndRank()
    {
        Model model = Model.Instance;
        Assert.Equal("l_1_1", model.GetSelectedLevel().identifier);
        Assert.Equal("pack_1", model.GetPackData()[0].identifier);
        Assert.False(model.GetPackData()[1].IsUnlocked());

        model.CurrentLevelComplete();
        // The special level unlocks the one after it too.
        Assert.True(model.GetSelectedPack().levels[1].unlocked);
        Assert.True(model.GetSelectedPack().levels[2].unlocked);
        Assert.Equal("l_1_3", model.GetLastUnlockedLevel().identifier);

        model = Relaunch();
        Assert.True(model.GetSelectedPack().levels[0].solved);
        // A relaunch selects the last unlocked level (l_1_3), not l_1_1, the level that was
        // played.
        Assert.Equal("l_1_3", model.GetSelectedLevel().identifier);
        model.CurrentLevelComplete();
        Assert.True(model.GetPackData()[1].IsUnlocked());
        Assert.True(model.IsLastUnlockedPack(model.GetPackData()[1]));
        Assert.True(model.GetSelectedPack().IsComplete());

        Select("rank_1", "pack_2", "l_2_2");
        model.CurrentLevelComplete();
        model = Relaunch();
        Assert.True(model.GetRankData()[1].IsUnlocked());
        // Completing the last level of rank_1 unlocks rank_2, so the relaunch lands on its first
        // level.
        Assert.Equal("l_3_1", model.GetSelectedLevel().identifier);

        // A special first level of the next pack unlocks the level after it.
        model.Reset();
        LevelData first = model.GetPackData()[1].levels[0];
        first.specialLevel = true;
        model.GetPackData()[1].levels[0] = first;
        Select("rank_1", "pack_1", "l_1_3");
        model.CurrentLevelComplete();
        Assert.True(model.GetPackData()[1].levels[1].unlocked);
    }

    [Fact]
    public void NextLevelTypesFollowTheContent()
    {
        Model model = Model.Instance;
        Assert.Equal(Model.NextLevelType.SPECIAL_LEVEL, model.GetNextLevelType());
        model.SelectNextLevel();
        Assert.Equal(Model.NextLevelType.NORMAL_LEVEL, model.GetNextLevelType());
        model.SelectNextLevel();
        Assert.Equal(Model.NextLevelType.NEW_PACK, model.GetNextLevelType());
        model.SelectNextLevel();
        Assert.Equal("l_2_1", model.GetSelectedLevel().identifier);
        Select("rank_1", "pack_2", "l_2_2");
        Assert.Equal(Model.NextLevelType.NEW_RANK, model.GetNextLevelType());
        model.SelectNextLevel();
        Assert.Equal("l_3_1", model.GetSelectedLevel().identifier);
        // Previous level does not cross a pack boundary: l_3_1 has none, though l_2_2 comes before
        // it.
        Assert.True(model.HasPreviousLevel() == false);
        Select("rank_2", "pack_3", "l_3_2");
        Assert.Equal("l_3_1", model.GetPreviousLevel().identifier);
        Assert.Equal(Model.NextLevelType.COMPLETE, model.GetNextLevelType());
        model.SelectNextLevel();
        // Selecting the next level after COMPLETE wraps to the first level of the first pack.
        Assert.Equal("l_1_1", model.GetSelectedLevel().identifier);
    }

    [Fact]
    public void AnagramsHintsAndTheWordJarAreKept()
    {
        Model model = Model.Instance;
        Assert.Equal(5, model.GetPackData()[0].max);
        Assert.True(model.GetSelectedPack().levels[1].anagrams[3].IsSpecial());
        model.FoundAnagram(1);
        model.AnagramHinted(2, 2);
        for (int i = 0; i < 7; ++i)
        {
            model.FoundExtraWord(0);
        }
        Assert.True(model.IsWordJarFull());
        model.WordJarClaimed();

        model = Relaunch();
        LevelData level = model.GetSelectedLevel();
        Assert.True(level.anagrams[1].found);
        Assert.False(level.anagrams[0].found);
        Assert.Equal(2, level.anagrams[2].hintedAmount);
        Assert.True(level.extraAnagrams[0].found);
        Assert.Equal(2, model.GetCurrentExtraWordCount());
        Assert.Equal(10, model.GetMaxExtraWordCount());
        Assert.Equal(25, model.GetCoins());
        // Not full: claiming does nothing.
        model.WordJarClaimed();
        Assert.Equal(25, model.GetCoins());
    }

    [Fact]
    public void CoinsAreSpentOnlyWhenAfforded()
    {
        Model model = Model.Instance;
        model.EarnCoins(30);
        // A refused spend must leave the balance at 30, or the spend of 30 that follows could not
        // succeed.
        Assert.False(model.SpendCoins(31));
        Assert.True(model.CanAffordCoins(30));
        Assert.True(model.SpendCoins(30));
        model.EarnCoins(5);
        Assert.Equal(5, Relaunch().GetCoins());
    }

    [Fact]
    public void DailyRewardKeepsTheStreakForADayAndResetsAfterTwo()
    {
        PlayerPrefs.SetInt("dailyreward", 3);
        // Thirty hours is past one day but under two, so the streak of 3 is kept and the reward
        // can show.
        PlayerPrefs.SetString("lastDailyReward", DateTime.Now.AddHours(-30).ToFileTimeUtc().ToString());
        Assert.True(Model.Instance.CanShowDailyReward());
        Assert.Equal(3, Model.Instance.GetCurrentDailyRewardDay());
        Model.Instance.DailyRewardAccepted();
        Assert.False(Model.Instance.CanShowDailyReward());
        // The accepted day is saved, so the next launch reads 4.
        Assert.Equal(4, Relaunch().GetCurrentDailyRewardDay());

        // Fifty hours is more than two days, so the streak drops back to day 0.
        PlayerPrefs.SetString("lastDailyReward", DateTime.Now.AddHours(-50).ToFileTimeUtc().ToString());
        Model model = Relaunch();
        Assert.True(model.CanShowDailyReward());
        Assert.Equal(0, model.GetCurrentDailyRewardDay());
        // Seven claims from day 0 come back to day 0, so the streak cycles every seven days.
        for (int i = 0; i < 7; ++i)
        {
            model.DailyRewardAccepted();
        }
        Assert.Equal(0, model.GetCurrentDailyRewardDay());
    }

    [Fact]
    public void InterstitialsWaitForTheSecondPackAndAMinuteAndStopWithAdsOff()
    {
        Model model = Model.Instance;
        Assert.False(model.CanShowInterstitial());
        // Interstitials only start once pack_2 is unlocked, which completing l_1_3 does.
        Select("rank_1", "pack_1", "l_1_3");
        model.CurrentLevelComplete();
        Assert.True(model.CanShowInterstitial());
        model.ShownInterstitial();
        Assert.False(model.CanShowInterstitial());
        // The wait between interstitials is not kept across a relaunch, so a new launch may show
        // one at once.
        model = Relaunch();
        Assert.True(model.CanShowInterstitial());
        model.IgnoreAds();
        Assert.False(model.CanShowInterstitial());
        // Turning ads off is saved across launches.
        Assert.False(Relaunch().ShowAds);
    }

    [Fact]
    public void SettingsRateMeTutorialsAndMoreLevelsAreKept()
    {
        Model model = Model.Instance;
        Assert.False(model.CanShowRateMePopup());
        model.SetSFXEnabled(false);
        model.SetNotificationsEnabled(false);
        model.TutorialComplete("tutorial_level");
        model.SetWaitingToShowMoreLevels();
        // Two relaunches make this the third launch, which is what the rate-me popup waits for.
        Relaunch();
        model = Relaunch();
        Assert.False(model.IsSFXEnabled());
        Assert.True(model.IsMusicEnabled());
        Assert.False(model.IsNotificationsEnabled());
        Assert.True(model.IsTutorialComplete("tutorial_level"));
        Assert.True(model.CanShowRateMePopup());
        model.RateMePopupDisplayed();
        Assert.False(model.CanShowRateMePopup());

        Assert.True(model.WaitingToShowMoreLevels());
        model.MoreLevelsDisplayed();
        // Once the more-levels popup has been displayed, asking for it again has no effect.
        model.SetWaitingToShowMoreLevels();
        Assert.False(model.WaitingToShowMoreLevels());
    }

    [Fact]
    public void UnlockAllAndResetAreKept()
    {
        Model model = Model.Instance;
        model.EarnCoins(40);
        model.UnlockAllLevels();
        model = Relaunch();
        Assert.True(model.GetRankData()[1].packs[0].levels[1].unlocked);
        model.Reset();
        Assert.False(model.GetRankData()[1].IsUnlocked());
        Assert.Equal(0, Relaunch().GetCoins());
    }

    [Fact]
    public void TimerCountsToItsDuration()
    {
        // A zero duration counts as complete with Percent 1, so there is no division by zero.
        Assert.True(new Timer(0.0f).IsComplete());
        Assert.Equal(1.0f, new Timer(0.0f).Percent());
        Timer timer = new Timer(0.5f);
        Assert.False(timer.Update(0.25f));
        Assert.Equal(0.5f, timer.Percent());
        // Update returns true on the step that reaches the duration: 0.25 + 0.25 = 0.5.
        Assert.True(timer.Update(0.25f));
        timer.Reset();
        Assert.False(timer.IsComplete());
    }

    [Fact]
    public void GameUtilsRules()
    {
        string scrambled = GameUtils.ScrambleWord("stream");
        // The scramble order is random, so only the sorted letters are compared.
        Assert.Equal("aemrst", string.Concat(System.Linq.Enumerable.OrderBy(scrambled, c => c)));
        Assert.Equal(string.Empty, GameUtils.ScrambleWord(string.Empty));
        // Letter indexes ignore case: 'A' gives 0 and 'z' gives 25.
        Assert.Equal(0, GameUtils.GetLetterSpriteIndex('A'));
        Assert.Equal(25, GameUtils.GetLetterSpriteIndex('z'));
        // 0.5 is halfway along 0..1, and halfway along 0.5..1 is 0.5 + 0.5 * 0.5 = 0.75.
        Assert.Equal(0.75f, GameUtils.Remap(0.5f, 0.0f, 1.0f, 0.5f, 1.0f));
        GameObject canvas = new GameObject("Canvas");
        GameObject child = new GameObject("child");
        child.transform.SetParent(canvas.transform);
        Assert.Same(canvas.transform, GameUtils.GetCanvasRectTransform((RectTransform)child.transform));
    }
}
