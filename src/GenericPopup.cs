/*
 * Each Initialize overload sets the texts and one kind of callback. OK runs the plain callback,
 * Yes and No pass true or false to the question callback, and all three then close the popup.
 */
using UnityEngine.UI;

/// <summary>
/// A message with OK, or a question with Yes and No.
/// </summary>
public class GenericPopup : Popup
{
    public Text txtTitle = null;
    public Text txtMessage = null;

    private OnCallback m_callback = null;
    private OnQuestionCallback m_questionCallback = null;

    public void Initialize(string _title, string _message, OnCallback _callback)
    {
        txtTitle.text = _title;
        txtMessage.text = _message;
        // Each overload leaves the other callback as it was, and a null callback is allowed.
        m_callback = _callback;
    }

    public void Initialize(string _title, string _message, OnQuestionCallback _callback)
    {
        txtTitle.text = _title;
        txtMessage.text = _message;
        m_questionCallback = _callback;
    }

    public void OnButtonOkPressed()
    {
        if (m_callback != null)
        {
            m_callback();
        }
        Close();
    }

    public void OnButtonYesPressed()
    {
        Answer(true);
    }

    public void OnButtonNoPressed()
    {
        Answer(false);
    }

    private void Answer(bool _yes)
    {
        if (m_questionCallback != null)
        {
            m_questionCallback(_yes);
        }
        Close();
    }
}
