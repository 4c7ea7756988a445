using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PackMenu : MonoBehaviour
{

    private RectTransform canvasRectTransform;

    private RectTransform CanvasRectTransform
    {
        get
        {
            // Looked up lazily and cached; Unity's null check triggers a new lookup if the cached
            // object was destroyed.
            return (!canvasRectTransform) ? (canvasRectTransform = GameUtils.GetCanvasRectTransform(scrollRectTransform)) : canvasRectTransform;
        }
    }

    public RectTransform content;

    public GameObject adjustablePanelPrefab;

    public GameObject packButtonPrefab;

    public RectTransform scrollRectTransform;

    public Text txtTitle;

    private void Start()
    {
        List<RankData> rankData = Model.Instance.GetRankData();
        int selectedRankIndex = Model.Instance.GetSelectedRankIndex();
        int selectedPackIndex = Model.Instance.GetSelectedPackIndex();
        RectTransform rectTransform = null;
        RectTransform item = null;
        for (int i = 0; i < rankData.Count; i++)
        {
            // Declared inside the loop so each pack callback captures its own rank.
            RankData rankData2 = rankData[i];
            GameObject gameObject = Object.Instantiate(adjustablePanelPrefab);
            gameObject.transform.SetParent(content);
            gameObject.transform.localScale = Vector3.one;
            AdjustablePanel component = gameObject.GetComponent<AdjustablePanel>();
            component.Initialize(rankData2.name, rankData2.IsComplete());
            List<PackData> packs = rankData2.packs;
            for (int j = 0; j < packs.Count; j++)
            {
                PackData packData = packs[j];
                GameObject gameObject2 = Object.Instantiate(packButtonPrefab);
                PackButton component2 = gameObject2.GetComponent<PackButton>();
                component2.Initialize(packData, delegate (string _identifier) {
                    GameUtils.Log("OnButtonPackPressed");
                    // Rank first: SetSelectedPack only searches the selected rank.
                    Model.Instance.SetSelectedRank(rankData2.identifier);
                    Model.Instance.SetSelectedPack(_identifier);
                    SceneTransition.Instance.TransitionToScene("scene_levels");
                });
                // Remembers the button for the selected pack and its rank panel so the list can
                // scroll to it.
                if (selectedRankIndex == i && selectedPackIndex == j)
                {
                    rectTransform = gameObject2.GetComponent<RectTransform>();
                    item = component.GetComponent<RectTransform>();
                }
                component.Add(component2.GetComponent<RectTransform>());
            }
        }
        StartCoroutine(FocusOnSelected(rectTransform, item));
        if (Model.Instance.WaitingToShowMoreLevels())
        {
            // The zero offsets below stretch the popup over its anchor area; dismissing it records
            // the current level total.
            GameObject gameObject3 = Object.Instantiate(Resources.Load<GameObject>("prefabs/generic_popup"));
            gameObject3.transform.SetParent(GameObject.Find("Canvas").transform);
            gameObject3.transform.localScale = Vector3.one;
            RectTransform component3 = gameObject3.GetComponent<RectTransform>();
            component3.offsetMax = Vector2.zero;
            component3.offsetMin = Vector2.zero;
            gameObject3.GetComponent<GenericPopup>().Initialize("MORE LEVELS", "Thanks for playing Word Desserts!\nMore levels will be coming!", delegate () {
                Model.Instance.MoreLevelsDisplayed();
            });
        }
    }

    private IEnumerator FocusOnSelected(RectTransform _rectTransform, RectTransform _selectedParentRectTransform)
    {
        // Two frames let the layout size and position the buttons before they are read.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        int levelSpacing = 3;
        Vector2 levelSize = _rectTransform.rect.size;
        Vector3 levelPosition = _rectTransform.localPosition;
        Vector3 parentPosition = _selectedParentRectTransform.localPosition;
        RectTransform component = GameObject.Find("Canvas").GetComponent<RectTransform>();
        Vector2 size = component.rect.size;
        // Aims three button heights beyond the selected button. Example: panel y -800, button y
        // -50, height 100 gives -550, so content moves to 550.
        float num = parentPosition.y + levelPosition.y + levelSize.y * (float)levelSpacing;
        num = Mathf.Min(num, 0f);
        // Clamped so the content never scrolls past its top or bottom edge.
        num = Mathf.Max(num, -(content.rect.height - scrollRectTransform.rect.height));
        content.localPosition = new Vector3(0f, -num, 0f);
        yield break;
    }

    public void OnButtonBackPressed()
    {
        GameUtils.Log("OnButtonBackPressed");
        SceneTransition.Instance.TransitionToScene("scene_mainmenu");
    }

    private void Update()
    {
        // Escape is ignored while a tutorial is open; otherwise it closes the top popup before
        // leaving the menu.
        if (Input.GetKeyDown(KeyCode.Escape) && !TutorialScreen.isOpen)
        {
            if (Popup.IsPopupOpen())
            {
                Popup.CloseTopPopup();
            }
            else
            {
                OnButtonBackPressed();
            }
        }
    }
}
