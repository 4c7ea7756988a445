/*
 * Moves a coin in a straight line to the coin panel over half a second, then refreshes the panel,
 * runs the optional callback and destroys itself. Initialize must run before the first Update.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A coin that flies from where it stands to the coin panel, refreshes it, then goes.
/// </summary>
public class CoinRewardAnimation : MonoBehaviour
{
    public Text txtValue = null;

    private Timer m_timer = null;
    private CoinPanel m_panel = null;
    private OnCallback m_callback = null;
    private Vector3 m_start;

    public void Initialize(CoinPanel _panel, int _value, OnCallback _callback)
    {
        m_panel = _panel;
        m_callback = _callback;
        m_start = transform.position;
        m_timer = new Timer(0.5f);
        txtValue.text = "+" + _value;
    }

    void Update()
    {
        bool arrived = m_timer.Update(Time.deltaTime);
        // Percent is clamped to 1, so on the arrival frame the coin sits exactly on the panel.
        transform.position = Vector3.Lerp(m_start, m_panel.transform.position, m_timer.Percent());
        if (arrived)
        {
            m_panel.Refresh();
            if (m_callback != null)
            {
                m_callback();
            }
            Destroy(gameObject);
        }
    }
}
