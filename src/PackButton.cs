/*
 * Shows one pack as a menu button with its name, its longest word length as a dessert count, a
 * badge when complete, and a play or lock icon. Pressing it passes the pack identifier to the
 * callback given to Initialize.
 */
using UnityEngine;
using UnityEngine.UI;

public class PackButton : MonoBehaviour
{

    public Text txtName;

    public Text txtDessertCount;

    public GameObject play;

    public GameObject locked;

    public GameObject badge;

    private string m_identifier = string.Empty;

    private OnLevelButtonPressed m_callback;

    public void Initialize(PackData _packData, OnLevelButtonPressed _callback)
    {
        m_callback = _callback;
        m_identifier = _packData.identifier;
        txtName.text = _packData.name;
        txtDessertCount.text = _packData.max + " DESSERTS MAX";
        badge.SetActive(_packData.IsComplete());
        bool isLocked = !_packData.IsUnlocked();
        play.SetActive(!isLocked);
        locked.SetActive(isLocked);
        // Locked packs are dimmed to 40% alpha and their Button component is disabled.
        if (isLocked)
        {
            SetAlpha(txtName, 0.4f);
            SetAlpha(txtDessertCount, 0.4f);
            GetComponent<Button>().enabled = false;
        }
    }

    private void SetAlpha(Text _text, float _alpha)
    {
        Color color = _text.color;
        color.a = _alpha;
        _text.color = color;
    }

    public void OnButtonPressed()
    {
        GameUtils.Log("OnButtonPressed");
        if (m_callback != null)
        {
            m_callback(m_identifier);
        }
    }
}
