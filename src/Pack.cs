/*
 * Plain data for the puzzle content: a rank holds packs, a pack holds levels, and a level holds
 * its word plus two anagram lists. Completion rolls upward. A pack is complete when every
 * non-special level is solved, and a rank when every pack is complete. Unlock state is read from
 * the first level or the first pack. Since these are structs, copies taken out of lists are
 * values, though their List fields still point at the same lists.
 */
using System.Collections.Generic;

public delegate bool CheckCondition(string _param1, string _param2 = "", string _param3 = "");

public struct Anagram
{
    public string identifier;
    public string word;
    public bool found;
    public bool special;
    public int index;
    public int hintedAmount;

    public Anagram(string _identifier, string _word, int _index)
    {
        identifier = _identifier;
        word = _word;
        found = false;
        special = false;
        index = _index;
        hintedAmount = 0;
    }

    /// <summary>
    /// Any uppercase character marks the anagram as special. "caT" returns true; an all-lowercase
    /// or empty word returns false.
    /// </summary>
    public bool IsSpecial()
    {
        for (int i = 0; i < word.Length; ++i)
        {
            if (char.IsUpper(word[i]))
            {
                return true;
            }
        }

        return false;
    }
}

public struct LevelData
{
    public string identifier;
    public string name;
    public string word;
    public List<Anagram> anagrams;
    public List<Anagram> extraAnagrams;
    public bool solved;
    public bool unlocked;
    public int specialValue;
    public bool specialLevel;
    public int completeValue;
    public bool levelStarted;

    /// <summary>
    /// Both anagram lists start empty, and every flag starts false.
    /// </summary>
    public LevelData(string _identifier, string _name, string _word, int _specialValue, bool _specialLevel, int _completeValue)
    {
        identifier = _identifier;
        name = _name;
        word = _word;
        anagrams = new List<Anagram>();
        extraAnagrams = new List<Anagram>();
        solved = false;
        unlocked = false;
        specialValue = _specialValue;
        specialLevel = _specialLevel;
        completeValue = _completeValue;
        levelStarted = false;
    }
}

public struct PackData
{
    public string identifier;
    public string name;
    public int reward;
    public int max;
    public List<LevelData> levels;

    public PackData(string _identifier, string _name, int _reward)
    {
        identifier = _identifier;
        name = _name;
        reward = _reward;
        max = 0;
        levels = new List<LevelData>();
    }

    /// <summary>
    /// Special levels are skipped, so an unsolved special level never blocks completion. A pack
    /// with no levels counts as complete.
    /// </summary>
    public bool IsComplete()
    {
        for (int i = 0; i < levels.Count; ++i)
        {
            if (!levels[i].solved && !levels[i].specialLevel)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Requires at least one level; unlock state is taken from the first one only.
    /// </summary>
    public bool IsUnlocked()
    {
        return levels[0].unlocked;
    }
}

public struct RankData
{
    public string identifier;
    public string name;
    public List<PackData> packs;

    public RankData(string _identifier, string _name)
    {
        identifier = _identifier;
        name = _name;
        packs = new List<PackData>();
    }

    /// <summary>
    /// A rank with no packs counts as complete.
    /// </summary>
    public bool IsComplete()
    {
        for (int i = 0; i < packs.Count; ++i)
        {
            if (!packs[i].IsComplete())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Requires at least one pack; the answer comes from the first pack's first level.
    /// </summary>
    public bool IsUnlocked()
    {
        return packs[0].IsUnlocked();
    }
}
