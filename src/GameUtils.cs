using UnityEngine;

public delegate void OnCallback();

public delegate void OnQuestionCallback(bool _success);

/// <summary>
/// Helpers shared by the menus and popups.
/// </summary>
public static class GameUtils
{
    public static void Log(string _message)
    {
        Debug.Log(_message);
    }

    /// <summary>
    /// The word's letters in a random order.
    /// </summary>
    public static string ScrambleWord(string _word)
    {
        char[] letters = _word.ToCharArray();
        for (int i = letters.Length - 1; i > 0; --i)
        {
            int j = Random.Range(0, i + 1);
            char letter = letters[i];
            letters[i] = letters[j];
            letters[j] = letter;
        }
        return new string(letters);
    }

    /// <summary>
    /// a to z, either case, give 0 to 25.
    /// </summary>
    public static int GetLetterSpriteIndex(char _letter)
    {
        return char.ToLowerInvariant(_letter) - 'a';
    }

    /// <summary>
    /// The root above the given transform: the canvas it is drawn on.
    /// </summary>
    public static RectTransform GetCanvasRectTransform(RectTransform _rectTransform)
    {
        Transform transform = _rectTransform;
        while (transform.parent != null)
        {
            transform = transform.parent;
        }
        return (RectTransform)transform;
    }

    /// <summary>
    /// Maps a value linearly from the first range onto the second.
    /// </summary>
    public static float Remap(float _value, float _from1, float _to1, float _from2, float _to2)
    {
        return _from2 + (_value - _from1) / (_to1 - _from1) * (_to2 - _from2);
    }

    /// <summary>
    /// Opens the game's store page; the first time, the rate reward is credited.
    /// </summary>
    public static void ShowRateMe()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
        if (!Model.Instance.HasRateUsed())
        {
            Model.Instance.RateUsed();
            Model.Instance.EarnCoins(Model.Instance.GetRateReward());
        }
    }
}
