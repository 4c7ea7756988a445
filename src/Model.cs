/*
 * Holds the player's progress and settings in one lazily created object that survives scene loads,
 * backed by PlayerPrefs keys. On creation it counts an app open, then reads coins, flags, daily
 * reward and word-jar state. It builds a rank → pack → level → anagram tree from the "content"
 * text resource and merges in each entry's saved solved, unlocked, started, found and hint values.
 * Screens pick a position with the SetSelected methods, and the progress methods act on the
 * selected rank, pack and level indices, so those indices must point into the tree before any of
 * them is called. Most progress and settings changes write to PlayerPrefs and save at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class Model : MonoBehaviour {
    
	private int m_coins;

	private bool m_ignoreAds;

	private bool m_rateMePopupDisplayed;

	/// <summary>
	/// Number of times the singleton has been created across runs, read and bumped in Load; the
	/// rate-me popup needs at least 3.
	/// </summary>
	private int m_appOpenCount;

	/// <summary>
	/// Position of the most recently newly unlocked level, as level, pack and rank indices;
	/// CanShowInterstitial uses these to hold back ads early in the game.
	/// </summary>
	private int m_lastUnlockedLevel;

	private int m_lastUnlockedPack;

	private int m_lastUnlockedRank;

	/// <summary>
	/// Total levels across all ranks, recounted by LoadRanks; compared with the count stored when
	/// the more-levels popup was last shown.
	/// </summary>
	private int m_levelCount;

	private int m_rateCoinReward = 50;

	private int m_hintCost = 20;

	/// <summary>
	/// Day of the daily reward cycle, from 0 up to m_maxDailyReward - 1.
	/// </summary>
	private int m_currentDailyReward;

	private int m_maxDailyReward = 7;

	private DateTime m_lastDailyRewardTime;

	/// <summary>
	/// Extra words found towards the word jar; the jar is full once this reaches
	/// m_maxExtraWordCount, which doubles after each claim up to m_wordJarCountMax.
	/// </summary>
	private int m_currentExtraWordCount;

	private int m_maxExtraWordCount = 5;

	private int m_wordJarCountMax = 20;

	private int m_wordJarReward = 25;

	/// <summary>
	/// Time an interstitial was last shown; kept only in memory.
	/// </summary>
	private DateTime m_lastInterstitial;

	private const int m_interstitialDelayInSeconds = 60;

	private bool m_musicEnabled = true;

	private bool m_sfxEnabled = true;

	private bool m_notificationsEnabled = true;

	/// <summary>
	/// The content tree, rebuilt by LoadRanks on every Reload.
	/// </summary>
	private List<RankData> m_rankData;

	/// <summary>
	/// Selected indices into m_rankData; nearly every getter and progress method indexes with these
	/// three together.
	/// </summary>
	private int m_selectedRankIndex;

	private int m_selectedPackIndex;

	private int m_selectedLevelIndex;

	private static Model instance;

	/// <summary>
	/// Creates the object on first access, loads state and keeps it across scene loads, so later
	/// accesses return the same loaded instance.
	/// </summary>
	public static Model Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject().AddComponent<Model>();
				instance.gameObject.name = "Model";
				instance.Load();
				GameObject.DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	private Model()
	{
	}

	private void Load()
	{
		// Each load counts as one app open, saved before Reload reads the rest.
		m_appOpenCount = PlayerPrefs.GetInt("appOpen", 0);
		m_appOpenCount++;
		PlayerPrefs.SetInt("appOpen", m_appOpenCount);
		PlayerPrefs.Save();
		Reload();
	}

    /// <summary>
    /// Reads every saved value and rebuilds the content tree; shared by first load and Reset, so a
    /// reset does not count as an app open.
    /// </summary>
    private void Reload()
    {
        m_coins = PlayerPrefs.GetInt("coins", 0);
        m_ignoreAds = PlayerPrefs.GetInt("ignoreAds", 0) == 1;
        m_musicEnabled = PlayerPrefs.GetInt("musicEnabled", 1) == 1;
        m_sfxEnabled = PlayerPrefs.GetInt("sfxEnabled", 1) == 1;
        m_notificationsEnabled = PlayerPrefs.GetInt("notificationsEnabled", 1) == 1;
        m_rateMePopupDisplayed = PlayerPrefs.GetInt("ratemepopup", 0) == 1;
        m_currentDailyReward = PlayerPrefs.GetInt("dailyreward", 0);
        m_lastUnlockedLevel = PlayerPrefs.GetInt("lastUnlockLevel", 0);
        m_lastUnlockedPack = PlayerPrefs.GetInt("lastUnlockPack", 0);
        m_lastUnlockedRank = PlayerPrefs.GetInt("lastUnlockRank", 0);
        // The reward time is stored as a UTC file-time string, with "0" meaning none yet. On first
        // run the current time is stored, so the first daily reward becomes available one day
        // later.
        long lastDailyRewardFileTime = long.Parse(PlayerPrefs.GetString("lastDailyReward", "0"));
        if (lastDailyRewardFileTime == 0L)
        {
            m_lastDailyRewardTime = DateTime.Now;
            PlayerPrefs.SetString("lastDailyReward", m_lastDailyRewardTime.ToFileTimeUtc().ToString());
            PlayerPrefs.Save();
        }
        else
        {
            m_lastDailyRewardTime = DateTime.FromFileTimeUtc(lastDailyRewardFileTime);
        }
        m_currentExtraWordCount = PlayerPrefs.GetInt("extraWords", 0);
        // The jar size saved by the last claim takes precedence over the default of 5.
        m_maxExtraWordCount = PlayerPrefs.GetInt("maxExtraWords", m_maxExtraWordCount);
        // Backdates the last interstitial by the full delay so the 60-second wait counts as
        // already over at startup.
        m_lastInterstitial = DateTime.Now.Subtract(TimeSpan.FromSeconds(m_interstitialDelayInSeconds));
        // Loads "content" from a Resources folder; its "ranks" array drives the whole tree.
        JSONNode contentJson = JSON.Parse(Resources.Load<TextAsset>("content").text);
        LoadRanks(contentJson["ranks"].AsArray);
    }

    /// <summary>
    /// Builds one RankData per JSON rank in order and zeroes m_levelCount, which LoadPacks then
    /// adds to for each level.
    /// </summary>
    private void LoadRanks(JSONArray _ranks)
	{
		m_rankData = new List<RankData>();
		m_levelCount = 0;
		for (int i = 0; i < _ranks.Count; i++)
		{
			JSONNode rankJson = _ranks[i];
			RankData rankData = new RankData(rankJson["id"], rankJson["name"]);
			JSONArray packsJson = rankJson["packs"].AsArray;
			LoadPacks(packsJson, rankData, i);
			m_rankData.Add(rankData);
		}
	}

    /// <summary>
    /// Fills a rank with its packs and levels, restoring saved state from PlayerPrefs with each
    /// level's identifier as the key base.
    /// </summary>
    private void LoadPacks(JSONArray _packs, RankData _rankData, int _rankIndex)
	{
		for (int i = 0; i < _packs.Count; i++)
		{
			JSONNode packJson = _packs[i];
			JSONArray levelsJson = packJson["levels"].AsArray;
			PackData packData = new PackData(packJson["id"], packJson["name"], packJson["reward"].AsInt);
			// Longest anagram among the pack's non-special levels, shown on pack buttons; stays 0
			// when a pack has only special levels.
			int maxWordLength = 0;
			int levelNumber = 1;
			for (int j = 0; j < levelsJson.Count; j++)
			{
				JSONNode levelJson = levelsJson[j];
				JSONArray anagramsJson = levelJson["anagrams"].AsArray;
				JSONArray wordJarJson = levelJson["wordjar"].AsArray;
				bool specialLevel = levelJson["special_level"].AsInt == 1;
				// Special levels don't use up a number: normal, special, normal gives "Level 1",
				// "Special Level", "Level 2".
				string levelName = specialLevel ? "Special Level" : ("Level " + levelNumber++);
				LevelData levelData = new LevelData(levelJson["id"], levelName, levelJson["word"], levelJson["special_anagram_value"].AsInt, specialLevel, levelJson["complete_value"].AsInt);
				levelData.solved = PlayerPrefs.GetInt(levelData.identifier, 0) == 1;
				// The first level of the first pack of the first rank is always unlocked, even
				// with nothing saved.
				levelData.unlocked = (_rankIndex == 0 && i == 0 && j == 0) || PlayerPrefs.GetInt(levelData.identifier + "_unlocked", 0) == 1;
				levelData.levelStarted = PlayerPrefs.GetInt(levelData.identifier + "_started", 0) == 1;
				// Later matches overwrite earlier ones, so the selection ends on the last
				// unlocked, unsolved level in content order; if none exists, the indices keep
				// their previous values.
				if (levelData.unlocked && !levelData.solved)
				{
					m_selectedRankIndex = _rankIndex;
					m_selectedPackIndex = i;
					m_selectedLevelIndex = j;
				}
				for (int k = 0; k < anagramsJson.Count; k++)
				{
					string word = anagramsJson[k];
					// Anagram keys are the level identifier, an underscore and the word; k is the
					// anagram's position, matching the index FoundAnagram and AnagramHinted take.
					Anagram anagram = new Anagram(levelData.identifier + "_" + word, word, k);
					anagram.found = PlayerPrefs.GetInt(anagram.identifier, 0) == 1;
					anagram.hintedAmount = PlayerPrefs.GetInt(anagram.identifier + "_hints", 0);
					levelData.anagrams.Add(anagram);
					if (!levelData.specialLevel && anagram.word.Length > maxWordLength)
					{
						maxWordLength = anagram.word.Length;
					}
				}
				// Word-jar words restore their found state only; they have no hint count.
				for (int l = 0; l < wordJarJson.Count; l++)
				{
					string word = wordJarJson[l];
					Anagram extraAnagram = new Anagram(levelData.identifier + "_" + word, word, l);
					extraAnagram.found = PlayerPrefs.GetInt(extraAnagram.identifier, 0) == 1;
					levelData.extraAnagrams.Add(extraAnagram);
				}
				m_levelCount++;
				packData.levels.Add(levelData);
			}
			packData.max = maxWordLength;
			_rankData.packs.Add(packData);
		}
	}

	public void Reset()
	{
		// Clears every PlayerPrefs key, including tutorial, rate and more-levels flags, then
		// rebuilds from defaults; m_appOpenCount in memory is not reset, and LoadPacks selects the
		// first level, now the only unlocked one.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
		m_rankData = null;
		Reload();
	}

	public List<RankData> GetRankData()
	{
		return m_rankData;
	}

	public void SetSelectedRank(string identifier)
	{
		m_selectedRankIndex = GetRankIndex(identifier);
	}

	/// <summary>
	/// Returns -1 for an unknown identifier; stored as the selected index, it would make the
	/// index-based getters throw.
	/// </summary>
	private int GetRankIndex(string identifier)
	{
		for (int i = 0; i < m_rankData.Count; i++)
		{
			if (m_rankData[i].identifier == identifier)
			{
				return i;
			}
		}
		return -1;
	}

	public List<PackData> GetPackData()
	{
		return m_rankData[m_selectedRankIndex].packs;
	}

	/// <summary>
	/// Searches only within the selected rank, so SetSelectedRank must come before SetSelectedPack.
	/// </summary>
	private int FindPackIndex(string identifier)
	{
		List<PackData> packs = m_rankData[m_selectedRankIndex].packs;
		for (int i = 0; i < packs.Count; i++)
		{
			if (packs[i].identifier == identifier)
			{
				return i;
			}
		}
		return -1;
	}

	public void SetSelectedPack(string identifier)
	{
		GameUtils.Log("SetSelectedPack: " + identifier);
		m_selectedPackIndex = FindPackIndex(identifier);
	}

	public PackData GetSelectedPack()
	{
		return m_rankData[m_selectedRankIndex].packs[m_selectedPackIndex];
	}

	public bool IsSelectedPack(PackData _data)
	{
		return m_rankData[m_selectedRankIndex].packs[m_selectedPackIndex].identifier == _data.identifier;
	}

	public bool IsLastUnlockedPack(PackData _data)
	{
		return GetLastUnlockedPack().identifier == _data.identifier;
	}

	/// <summary>
	/// Scans from the last rank and pack backwards and returns the first pack IsUnlocked accepts
	/// inside an unlocked rank; falls back to the very first pack.
	/// </summary>
	private PackData GetLastUnlockedPack()
	{
		for (int i = m_rankData.Count - 1; i >= 0; i--)
		{
			RankData rankData = m_rankData[i];
			if (!rankData.IsUnlocked())
			{
				continue;
			}
			for (int j = rankData.packs.Count - 1; j >= 0; j--)
			{
				PackData packData = rankData.packs[j];
				if (packData.IsUnlocked())
				{
					return packData;
				}
			}
		}
		return m_rankData[0].packs[0];
	}

	/// <summary>
	/// Leaves the index unchanged when no level of the selected pack matches.
	/// </summary>
	public void SetSelectedLevel(string identifier)
	{
		PackData selectedPack = GetSelectedPack();
		for (int i = 0; i < selectedPack.levels.Count; i++)
		{
			if (selectedPack.levels[i].identifier == identifier)
			{
				m_selectedLevelIndex = i;
				break;
			}
		}
	}

	public int GetSelectedLevelIndex()
	{
		return m_selectedLevelIndex;
	}

	public int GetSelectedPackIndex()
	{
		return m_selectedPackIndex;
	}

	public int GetSelectedRankIndex()
	{
		return m_selectedRankIndex;
	}

	public LevelData GetSelectedLevel()
	{
		return m_rankData[m_selectedRankIndex].packs[m_selectedPackIndex].levels[m_selectedLevelIndex];
	}

	/// <summary>
	/// Returns the earliest level in content order that is unlocked, unsolved and not special, or a
	/// new placeholder with "empty" fields when none qualifies.
	/// </summary>
	public LevelData GetLastUnlockedLevel()
	{
		for (int i = 0; i < m_rankData.Count; i++)
		{
			RankData rankData = m_rankData[i];
			for (int j = 0; j < rankData.packs.Count; j++)
			{
				PackData packData = rankData.packs[j];
				for (int k = 0; k < packData.levels.Count; k++)
				{
					LevelData levelData = packData.levels[k];
					if (levelData.unlocked && !levelData.solved && !levelData.specialLevel)
					{
						return levelData;
					}
				}
			}
		}
		return new LevelData("empty", "empty", "empty", 0, false, 0);
	}

	/// <summary>
	/// Looks only within the selected pack; a pack's first level has no previous level even if an
	/// earlier pack exists.
	/// </summary>
	public bool HasPreviousLevel()
	{
		return m_selectedLevelIndex - 1 >= 0;
	}

	public LevelData GetPreviousLevel()
	{
		if (!HasPreviousLevel())
		{
			// With no previous level, the selected level itself is returned.
			return GetSelectedLevel();
		}
		return m_rankData[m_selectedRankIndex].packs[m_selectedPackIndex].levels[m_selectedLevelIndex - 1];
	}

	public void SelectedLevelStarted()
	{
		RankData rankData = m_rankData[m_selectedRankIndex];
		PackData packData = rankData.packs[m_selectedPackIndex];
		LevelData levelData = packData.levels[m_selectedLevelIndex];
		levelData.levelStarted = true;
		// Writing the entry back keeps the list in step even if LevelData is a value type.
		packData.levels[m_selectedLevelIndex] = levelData;
		PlayerPrefs.SetInt(levelData.identifier + "_started", 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Moves the selection by the step GetNextLevelType reports; after the very last level it wraps
	/// to the first level of the first rank.
	/// </summary>
	public void SelectNextLevel()
	{
		switch (GetNextLevelType())
		{
		case NextLevelType.SPECIAL_LEVEL:
		case NextLevelType.NORMAL_LEVEL:
			m_selectedLevelIndex++;
			break;
		case NextLevelType.NEW_PACK:
			m_selectedLevelIndex = 0;
			m_selectedPackIndex++;
			break;
		case NextLevelType.NEW_RANK:
			m_selectedLevelIndex = 0;
			m_selectedPackIndex = 0;
			m_selectedRankIndex++;
			break;
		case NextLevelType.COMPLETE:
			m_selectedLevelIndex = 0;
			m_selectedPackIndex = 0;
			m_selectedRankIndex = 0;
			break;
		}
	}

	/// <summary>
	/// Example: in a pack of 5 levels with index 4 selected, index 5 is out of range, so the result
	/// is NEW_PACK if the rank has a later pack, else NEW_RANK if a later rank exists, else
	/// COMPLETE.
	/// </summary>
	public NextLevelType GetNextLevelType()
	{
		RankData rankData = m_rankData[m_selectedRankIndex];
		PackData packData = rankData.packs[m_selectedPackIndex];
		if (m_selectedLevelIndex + 1 < packData.levels.Count)
		{
			return packData.levels[m_selectedLevelIndex + 1].specialLevel ? NextLevelType.SPECIAL_LEVEL : NextLevelType.NORMAL_LEVEL;
		}
		if (m_selectedPackIndex + 1 < rankData.packs.Count)
		{
			return NextLevelType.NEW_PACK;
		}
		if (m_selectedRankIndex + 1 < m_rankData.Count)
		{
			return NextLevelType.NEW_RANK;
		}
		return NextLevelType.COMPLETE;
	}

	public void CurrentLevelComplete()
	{
		RankData rankData = m_rankData[m_selectedRankIndex];
		PackData packData = rankData.packs[m_selectedPackIndex];
		LevelData levelData = packData.levels[m_selectedLevelIndex];
		levelData.solved = true;
		packData.levels[m_selectedLevelIndex] = levelData;
		PlayerPrefs.SetInt(levelData.identifier, 1);
		PlayerPrefs.Save();
		// Unlocks the following level and keeps going while the level just unlocked is special, so
		// a special level never ends the chain; the i < 5 test runs after each call, allowing at
		// most six unlocks.
		for (int i = 0; UnlockNextLevel(m_selectedLevelIndex + i) && i < 5; i++)
		{
		}
	}

	/// <summary>
	/// Unlocks the level after levelIndex, counted from the selected pack, and returns whether it
	/// is special so CurrentLevelComplete knows to continue.
	/// </summary>
	public bool UnlockNextLevel(int levelIndex)
	{
		RankData rankData = m_rankData[m_selectedRankIndex];
		PackData packData = rankData.packs[m_selectedPackIndex];
		int nextLevelIndex = levelIndex + 1;
		int nextPackIndex = m_selectedPackIndex;
		int nextRankIndex = m_selectedRankIndex;
		// Past the pack's end this moves on into the next pack, then the next rank. After the last
		// rank it wraps to rank 0.
		if (nextLevelIndex >= packData.levels.Count)
		{
			// Example: a pack of 4 levels with levelIndex 3 gives next index 4, which becomes
			// index 0 of the following pack.
			nextLevelIndex -= packData.levels.Count;
			nextPackIndex++;
			if (nextPackIndex >= rankData.packs.Count)
			{
				nextPackIndex = 0;
				nextRankIndex++;
				if (nextRankIndex >= m_rankData.Count)
				{
					nextRankIndex = 0;
				}
			}
		}
		rankData = m_rankData[nextRankIndex];
		packData = rankData.packs[nextPackIndex];
		LevelData levelData = packData.levels[nextLevelIndex];
		// The last-unlocked position only moves when a level goes from locked to unlocked;
		// replaying earlier levels leaves it alone.
		if (!levelData.unlocked)
		{
			m_lastUnlockedLevel = nextLevelIndex;
			m_lastUnlockedPack = nextPackIndex;
			m_lastUnlockedRank = nextRankIndex;
			PlayerPrefs.SetInt("lastUnlockLevel", m_lastUnlockedLevel);
			PlayerPrefs.SetInt("lastUnlockPack", m_lastUnlockedPack);
			PlayerPrefs.SetInt("lastUnlockRank", m_lastUnlockedRank);
		}
		levelData.unlocked = true;
		packData.levels[nextLevelIndex] = levelData;
		PlayerPrefs.SetInt(levelData.identifier + "_unlocked", 1);
		PlayerPrefs.Save();
		return levelData.specialLevel;
	}

	public void FoundAnagram(int index)
	{
		PackData packData = m_rankData[m_selectedRankIndex].packs[m_selectedPackIndex];
		LevelData levelData = packData.levels[m_selectedLevelIndex];
		Anagram anagram = levelData.anagrams[index];
		anagram.found = true;
		levelData.anagrams[index] = anagram;
		PlayerPrefs.SetInt(anagram.identifier, 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// _hintIndex replaces the stored count rather than adding to it.
	/// </summary>
	public void AnagramHinted(int _anagramIndex, int _hintIndex)
	{
		GameUtils.Log("AnagramHinted");
		PackData packData = m_rankData[m_selectedRankIndex].packs[m_selectedPackIndex];
		LevelData levelData = packData.levels[m_selectedLevelIndex];
		Anagram anagram = levelData.anagrams[_anagramIndex];
		anagram.hintedAmount = _hintIndex;
		levelData.anagrams[_anagramIndex] = anagram;
		PlayerPrefs.SetInt(anagram.identifier + "_hints", anagram.hintedAmount);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Counts an extra word in memory only; nothing is saved and no word is marked found.
	/// </summary>
	public void TestFoundExtraWord()
	{
		m_currentExtraWordCount++;
	}

	/// <summary>
	/// Each call adds one to the jar count; the write is flushed by the Save below.
	/// </summary>
	public void FoundExtraWord(int index)
	{
		m_currentExtraWordCount++;
		PlayerPrefs.SetInt("extraWords", m_currentExtraWordCount);
		PackData packData = m_rankData[m_selectedRankIndex].packs[m_selectedPackIndex];
		LevelData levelData = packData.levels[m_selectedLevelIndex];
		Anagram anagram = levelData.extraAnagrams[index];
		anagram.found = true;
		levelData.extraAnagrams[index] = anagram;
		PlayerPrefs.SetInt(anagram.identifier, 1);
		PlayerPrefs.Save();
	}

	public bool IsWordJarFull()
	{
		return m_currentExtraWordCount >= m_maxExtraWordCount;
	}

	public int GetCurrentExtraWordCount()
	{
		return m_currentExtraWordCount;
	}

	public int GetMaxExtraWordCount()
	{
		return m_maxExtraWordCount;
	}

	/// <summary>
	/// Does nothing unless the jar is full. Any excess carries over and the size doubles up to 20:
	/// with 6 words and size 5, the count becomes 1, the size 10, and 25 coins are paid. EarnCoins'
	/// save also flushes the two jar writes.
	/// </summary>
	public void WordJarClaimed()
	{
		if (!IsWordJarFull())
		{
			return;
		}
		m_currentExtraWordCount -= m_maxExtraWordCount;
		PlayerPrefs.SetInt("extraWords", m_currentExtraWordCount);
		m_maxExtraWordCount *= 2;
		if (m_maxExtraWordCount > m_wordJarCountMax)
		{
			m_maxExtraWordCount = m_wordJarCountMax;
		}
		PlayerPrefs.SetInt("maxExtraWords", m_maxExtraWordCount);
		EarnCoins(m_wordJarReward);
	}

	public int GetWordJarReward()
	{
		return m_wordJarReward;
	}

	public void EarnCoins(int _coins)
	{
		m_coins += _coins;
		PlayerPrefs.SetInt("coins", m_coins);
		PlayerPrefs.Save();
	}

	public int GetCoins()
	{
		return m_coins;
	}

	/// <summary>
	/// Deducts only when the balance covers the cost and reports whether it did; spending 0 always
	/// succeeds.
	/// </summary>
	public bool SpendCoins(int _coins)
	{
		if (_coins <= m_coins)
		{
			m_coins -= _coins;
			PlayerPrefs.SetInt("coins", m_coins);
			PlayerPrefs.Save();
			return true;
		}
		return false;
	}

	public bool CanAffordCoins(int _coins)
	{
		return _coins <= m_coins;
	}

	public bool ShowAds
	{
		get
		{
			return !m_ignoreAds;
		}
	}

	public void IgnoreAds()
	{
		m_ignoreAds = true;
		PlayerPrefs.SetInt("ignoreAds", 1);
		PlayerPrefs.Save();
		// Also hides any banner already on screen.
		PluginInterface.MobileAdsInstance.HideBanner();
	}

	public bool HasRateUsed()
	{
		return PlayerPrefs.GetInt("rateme", 0) == 1;
	}

	public void RateUsed()
	{
		PlayerPrefs.SetInt("rateme", 1);
		PlayerPrefs.Save();
	}

	public int GetRateReward()
	{
		return m_rateCoinReward;
	}

	public bool CanShowRateMePopup()
	{
		GameUtils.Log("CanShowRateMePopup: " + m_appOpenCount);
		// Needs at least three app opens, and the popup must not have been shown nor the rating
		// already used.
		return m_appOpenCount >= 3 && !m_rateMePopupDisplayed && !HasRateUsed();
	}

	public void RateMePopupDisplayed()
	{
		m_rateMePopupDisplayed = true;
		PlayerPrefs.SetInt("ratemepopup", 1);
		PlayerPrefs.Save();
	}

	public bool IsSFXEnabled()
	{
		GameUtils.Log("IsSFXEnabled: " + m_sfxEnabled);
		return m_sfxEnabled;
	}

	public void SetSFXEnabled(bool _enabled)
	{
		GameUtils.Log("SetSFXEnabled: " + _enabled);
		m_sfxEnabled = _enabled;
		PlayerPrefs.SetInt("sfxEnabled", m_sfxEnabled ? 1 : 0);
		PlayerPrefs.Save();
	}

	public bool IsMusicEnabled()
	{
		GameUtils.Log("IsMusicEnabled: " + m_musicEnabled);
		return m_musicEnabled;
	}

	public void SetMusicEnabled(bool _enabled)
	{
		GameUtils.Log("SetMusicEnabled: " + _enabled);
		m_musicEnabled = _enabled;
		PlayerPrefs.SetInt("musicEnabled", m_musicEnabled ? 1 : 0);
		PlayerPrefs.Save();
		SoundManager.Instance.OnMusicSettingChanged();
	}

	public bool IsNotificationsEnabled()
	{
		return m_notificationsEnabled;
	}

	public void SetNotificationsEnabled(bool _enabled)
	{
		GameUtils.Log("SetNotificationsEnabled: " + _enabled);
		m_notificationsEnabled = _enabled;
		PlayerPrefs.SetInt("notificationsEnabled", m_notificationsEnabled ? 1 : 0);
		PlayerPrefs.Save();
	}

	public int GetHintCost()
	{
		return m_hintCost;
	}

	/// <summary>
	/// Marks every level unlocked and saves once at the end; the last-unlocked position used by
	/// CanShowInterstitial is not changed.
	/// </summary>
	public void UnlockAllLevels()
	{
		for (int i = 0; i < m_rankData.Count; i++)
		{
			RankData rankData = m_rankData[i];
			for (int j = 0; j < rankData.packs.Count; j++)
			{
				PackData packData = rankData.packs[j];
				for (int k = 0; k < packData.levels.Count; k++)
				{
					LevelData levelData = packData.levels[k];
					levelData.unlocked = true;
					packData.levels[k] = levelData;
					PlayerPrefs.SetInt(levelData.identifier + "_unlocked", 1);
				}
			}
		}
		PlayerPrefs.Save();
	}

	public int GetCurrentDailyRewardDay()
	{
		return m_currentDailyReward;
	}

	/// <summary>
	/// Advances the reward day, wrapping from day 6 back to 0 since m_maxDailyReward is 7, and
	/// restarts the one-day wait from now.
	/// </summary>
	public void DailyRewardAccepted()
	{
		m_currentDailyReward++;
		if (m_currentDailyReward >= m_maxDailyReward)
		{
			m_currentDailyReward = 0;
		}
		m_lastDailyRewardTime = DateTime.Now;
		PlayerPrefs.SetString("lastDailyReward", m_lastDailyRewardTime.ToFileTimeUtc().ToString());
		PlayerPrefs.SetInt("dailyreward", m_currentDailyReward);
		PlayerPrefs.Save();
	}

	public bool CanShowDailyReward()
	{
		GameUtils.Log("CanShowDailyReward");
		// A stored time in the future is pulled back to now in memory, so the wait restarts from
		// the current time.
		if (m_lastDailyRewardTime > DateTime.Now)
		{
			m_lastDailyRewardTime = DateTime.Now;
		}
		TimeSpan timeSpan = DateTime.Now - m_lastDailyRewardTime;
		// Whole days since the last claim, truncated: 30 hours gives 1, so the reward shows and
		// the streak continues; 50 hours gives 2, which resets the cycle to day 0 before showing.
		int totalDays = (int)timeSpan.TotalDays;
		if (totalDays > 1)
		{
			m_currentDailyReward = 0;
			PlayerPrefs.SetInt("dailyreward", m_currentDailyReward);
			PlayerPrefs.Save();
		}
		GameUtils.Log("days: " + totalDays);
		GameUtils.Log("last reward time: " + m_lastDailyRewardTime);
		GameUtils.Log("now: " + DateTime.Now);
		return totalDays > 0;
	}

	public bool CanShowInterstitial()
	{
		// No interstitials while the most recently unlocked level is below index 7 of the first
		// pack of the first rank.
		if (m_lastUnlockedLevel < 7 && m_lastUnlockedPack <= 0 && m_lastUnlockedRank <= 0)
		{
			return false;
		}
		// After that, ads must be on and more than 60 seconds must have passed since
		// ShownInterstitial was last called.
		return ShowAds && (DateTime.Now - m_lastInterstitial).TotalSeconds > m_interstitialDelayInSeconds;
	}

	public void ShownInterstitial()
	{
		m_lastInterstitial = DateTime.Now;
	}

	/// <summary>
	/// Tutorial names are used directly as PlayerPrefs keys.
	/// </summary>
	public bool IsTutorialComplete(string _tutorial)
	{
		return PlayerPrefs.GetInt(_tutorial, 0) == 1;
	}

	public void TutorialComplete(string _tutorial)
	{
		PlayerPrefs.SetInt(_tutorial, 1);
		PlayerPrefs.Save();
	}

	public bool WaitingToShowMoreLevels()
	{
		return PlayerPrefs.GetInt("waitingToShowMoreLevels", 0) == 1;
	}

	/// <summary>
	/// Records the level count shown, so the flag is raised again only after the content's level
	/// count changes.
	/// </summary>
	public void MoreLevelsDisplayed()
	{
		PlayerPrefs.SetInt("waitingToShowMoreLevels", 0);
		PlayerPrefs.SetInt("hasDisplayedMoreLevels", m_levelCount);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Raises the flag when it is not already set and the current level count differs from the one
	/// last recorded; with nothing recorded yet the stored value is 0.
	/// </summary>
	public void SetWaitingToShowMoreLevels()
	{
		if (!WaitingToShowMoreLevels())
		{
			int displayedLevelCount = PlayerPrefs.GetInt("hasDisplayedMoreLevels", 0);
			if (displayedLevelCount != m_levelCount)
			{
				PlayerPrefs.SetInt("waitingToShowMoreLevels", 1);
				PlayerPrefs.Save();
			}
		}
	}

	public void Save()
	{
		GameUtils.Log("Save");
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Kinds of step from the selected level: the next level in the same pack (special or normal),
	/// the first level of the next pack or rank, or the end of all content.
	/// </summary>
	public enum NextLevelType
	{
		SPECIAL_LEVEL,
		NORMAL_LEVEL,
		NEW_PACK,
		NEW_RANK,
		COMPLETE
	}
}
