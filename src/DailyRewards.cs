/*
 * The static isOpen follows whether the popup is enabled. Claiming records the reward in the Model
 * and closes, and Close then runs the one registered callback.
 */
using UnityEngine.UI;

/// <summary>
/// The daily-reward popup: shows the reward's day, and its claim button takes it.
/// </summary>
public class DailyRewards : Popup
{
    public static bool isOpen = false;

    public Text txtDay = null;

    private OnCallback m_onClose = null;

    protected override void OnEnable()
    {
        base.OnEnable();
        isOpen = true;
        // The Model's day counts from 0, so day 0 shows "DAY 1".
        txtDay.text = "DAY " + (Model.Instance.GetCurrentDailyRewardDay() + 1);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        isOpen = false;
    }

    public void RegisterForClose(OnCallback _callback)
    {
        // A later registration replaces the earlier one.
        m_onClose = _callback;
    }

    public void OnButtonClaimPressed()
    {
        Model.Instance.DailyRewardAccepted();
        Close();
    }

    public override void Close()
    {
        base.Close();
        if (m_onClose != null)
        {
            m_onClose();
        }
    }
}
