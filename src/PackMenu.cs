/*
 * Builds the pack selection screen with one panel per rank holding a button per pack, scrolls the
 * list to the selected pack, and shows a more-levels popup when Model has flagged one. Choosing a
 * pack stores the rank and pack as the selection before loading the levels scene. Escape closes
 * the top popup or returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class PackMenu : MonoBehaviour
{

    private RectTransform canvasRectTransform;

    /// <summary>
    /// Looks up the canvas RectTransform on first use and caches it.
    /// </summary>
    private RectTransform CanvasRectTransform
    {
        get
        {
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
        RectTransform selectedPackButton = null;
        RectTransform selectedRankPanel = null;
        for (int i = 0; i < rankData.Count; i++)
        {
            RankData rank = rankData[i];
            GameObject panelGameObject = Instantiate(adjustablePanelPrefab);
            panelGameObject.transform.SetParent(content);
            panelGameObject.transform.localScale = Vector3.one;
            AdjustablePanel rankPanel = panelGameObject.GetComponent<AdjustablePanel>();
            rankPanel.Initialize(rank.name, rank.IsComplete());
            List<PackData> packs = rank.packs;
            for (int j = 0; j < packs.Count; j++)
            {
                PackData packData = packs[j];
                GameObject packButtonGameObject = Instantiate(packButtonPrefab);
                PackButton packButton = packButtonGameObject.GetComponent<PackButton>();
                // rank is declared inside the loop, so each callback keeps its own rank. The rank
                // is set first because SetSelectedPack looks the identifier up within the selected
                // rank.
                packButton.Initialize(packData, delegate (string _identifier) {
                    GameUtils.Log("OnButtonPackPressed");
                    Model.Instance.SetSelectedRank(rank.identifier);
                    Model.Instance.SetSelectedPack(_identifier);
                    SceneTransition.Instance.TransitionToScene("scene_levels");
                });
                // Remembers the button and panel of the pack Model currently has selected, for
                // FocusOnSelected.
                if (selectedRankIndex == i && selectedPackIndex == j)
                {
                    selectedPackButton = packButtonGameObject.GetComponent<RectTransform>();
                    selectedRankPanel = rankPanel.GetComponent<RectTransform>();
                }
                rankPanel.Add(packButton.GetComponent<RectTransform>());
            }
        }
        StartCoroutine(FocusOnSelected(selectedPackButton, selectedRankPanel));
        if (Model.Instance.WaitingToShowMoreLevels())
        {
            GameObject popup = Instantiate(Resources.Load<GameObject>("prefabs/generic_popup"));
            // Zero offsets make the popup's edges match its anchors within the Canvas.
            popup.transform.SetParent(GameObject.Find("Canvas").transform);
            popup.transform.localScale = Vector3.one;
            RectTransform rectTransform = popup.GetComponent<RectTransform>();
            rectTransform.offsetMax = Vector2.zero;
            rectTransform.offsetMin = Vector2.zero;
            // The callback clears the waiting flag and records the level count, so the popup stays
            // hidden until that count changes.
            popup.GetComponent<GenericPopup>().Initialize("MORE LEVELS", "Thanks for playing Word Desserts!\nMore levels will be coming!", delegate () {
                Model.Instance.MoreLevelsDisplayed();
            });
        }
    }

    /// <summary>
    /// Waits two frames so layout has sized and placed the buttons, then sets the content's y so
    /// the selected pack sits near the top. Example: panel y -400, button y -50 and height 100 give
    /// -450 + 300 = -150; with content 2000 tall and a view 800 tall this stays inside 0 to -1200,
    /// so content y becomes 150.
    /// </summary>
    private IEnumerator FocusOnSelected(RectTransform _rectTransform, RectTransform _selectedParentRectTransform)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        int levelSpacing = 3;
        Vector2 levelSize = _rectTransform.rect.size;
        Vector3 levelPosition = _rectTransform.localPosition;
        Vector3 parentPosition = _selectedParentRectTransform.localPosition;
        float contentY = parentPosition.y + levelPosition.y + levelSize.y * levelSpacing;
        contentY = Mathf.Min(contentY, 0f);
        contentY = Mathf.Max(contentY, -(content.rect.height - scrollRectTransform.rect.height));
        content.localPosition = new Vector3(0f, -contentY, 0f);
    }

    public void OnButtonBackPressed()
    {
        GameUtils.Log("OnButtonBackPressed");
        SceneTransition.Instance.TransitionToScene("scene_mainmenu");
    }

    private void Update()
    {
        // Escape is ignored while a tutorial is open; otherwise it closes the top popup first and
        // only goes back when no popup is open.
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
