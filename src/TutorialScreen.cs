using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The first-level tutorial: points at the first level and holds the list still until its button
/// is pressed.
/// </summary>
public class TutorialScreen : MonoBehaviour
{
    public static bool isOpen = false;

    private const string m_levelTutorial = "tutorial_level";

    public RectTransform pointer = null;

    private ScrollRect m_scrollRect = null;

    /// <summary>
    /// Only for the first level of the first pack of the first rank, until the tutorial is done.
    /// </summary>
    public static bool CanShowLevelTutorial(int _level, int _pack, int _rank)
    {
        return _level == 0 && _pack == 0 && _rank == 0 && !Model.Instance.IsTutorialComplete(m_levelTutorial);
    }

    private void OnEnable()
    {
        isOpen = true;
    }

    private void OnDisable()
    {
        isOpen = false;
    }

    public void InitializeLevelTutorial(ScrollRect _scrollRect, RectTransform _level)
    {
        m_scrollRect = _scrollRect;
        m_scrollRect.enabled = false;
        pointer.position = _level.position;
    }

    public void OnButtonPressed()
    {
        Model.Instance.TutorialComplete(m_levelTutorial);
        m_scrollRect.enabled = true;
        Destroy(gameObject);
    }
}
