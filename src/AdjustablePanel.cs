using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A titled panel whose content, a vertical layout, holds buttons; the panel grows with them.
/// </summary>
public class AdjustablePanel : MonoBehaviour
{
    public Text txtTitle = null;
    public GameObject complete = null;
    public RectTransform content = null;

    public void Initialize(string _title, bool _complete)
    {
        txtTitle.text = _title;
        complete.SetActive(_complete);
    }

    public void Add(RectTransform _child)
    {
        _child.SetParent(content, false);
        _child.localScale = Vector3.one;
    }

    public RectTransform GetContentChild(int _index)
    {
        return (RectTransform)content.GetChild(_index);
    }
}
