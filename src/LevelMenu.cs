/*
 * Builds the level list for the selected pack. Start creates a panel, makes it the scroll content,
 * and adds one LevelButton per level, cycling through the cupcake sprites. It then scrolls to the
 * selected level and may show a tutorial; both are deferred by coroutines until layout has run.
 * Pressing a level stores it in the model and loads the level scene. Escape closes the top popup
 * or returns to the packs screen, but does nothing while a tutorial is open.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class LevelMenu : MonoBehaviour
{
    RectTransform canvasRectTransform = null;

    public GameObject adjustablePanelPrefab = null;
    public GameObject levelButtonPrefab = null;
    public ScrollRect scrollRect = null;
    public RectTransform scrollRectTransform = null;

    public List<Sprite> cupCakes = null;

    /// <summary>
    /// Looked up once from content through GameUtils and cached after that.
    /// </summary>
    RectTransform CanvasRectTransform
    {
        get
        {
            if(canvasRectTransform == null)
            {
                return canvasRectTransform = GameUtils.GetCanvasRectTransform(content);
            }

            return canvasRectTransform;
        }
    }

    /// <summary>
    /// Reads through the scroll rect, so once Start has run it returns the panel created there.
    /// </summary>
    public RectTransform content
    {
        get
        {
            return scrollRect.content;
        }
    }

    void Start()
    {
        PackData packData = Model.Instance.GetSelectedPack();
        GameUtils.Log(packData.identifier);

        Sprite[] letters = Resources.LoadAll<Sprite>("sprites/sprite_letters_small");

        GameObject panelGameObject = Instantiate(adjustablePanelPrefab);
        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position.
        panelGameObject.transform.SetParent(scrollRect.viewport, false);
        panelGameObject.transform.localScale = Vector3.one;

        // Making the new panel the content is what lets the scroll rect scroll it and
        // FocusOnSelected measure it.
        scrollRect.content = panelGameObject.GetComponent<RectTransform>();

        AdjustablePanel packPanel = panelGameObject.GetComponent<AdjustablePanel>();
        packPanel.Initialize(packData.name, packData.IsComplete());

        int selectedLevelIndex = Model.Instance.GetSelectedLevelIndex();
        RectTransform selectedLevel = null;

        for (int i = 0; i < packData.levels.Count; ++i)
        {
            LevelData levelData = packData.levels[i];

            GameObject levelButton = Instantiate(levelButtonPrefab);
            LevelButton button = levelButton.GetComponent<LevelButton>();
            // Cupcakes repeat in order. With 3 sprites, the level at index 3 gets sprite 0 again.
            button.Initialize(levelData, cupCakes[i % cupCakes.Count], letters, OnButtonLevelPressed);

            if(i == selectedLevelIndex)
            {
                selectedLevel = levelButton.GetComponent<RectTransform>();
            }

            packPanel.Add(button.GetComponent<RectTransform>());
        }

        // Focus happens only when this pack is the model's selected pack and a button matched the
        // selected index.
        if(Model.Instance.IsSelectedPack(packData) && selectedLevel != null)
        {
            StartCoroutine(FocusOnSelected(selectedLevel));
        }

        if(TutorialScreen.CanShowLevelTutorial(Model.Instance.GetSelectedLevelIndex(), Model.Instance.GetSelectedPackIndex(), Model.Instance.GetSelectedRankIndex()))
        {
            // The tutorial points at the first level in the panel.
            StartCoroutine(ShowLevelTutorial(packPanel.GetContentChild(0)));
        }
    }

    IEnumerator ShowLevelTutorial(RectTransform _level)
    {
        // Waits until the end of the frame before creating the tutorial.
        yield return new WaitForEndOfFrame();

        GameObject tutorial = Instantiate(Resources.Load<GameObject>("prefabs/tutorial_nextlevel"));
        tutorial.transform.SetParent(GameObject.Find("Canvas").transform);
        tutorial.transform.localScale = Vector3.one;
        tutorial.transform.localPosition = Vector3.zero;

        RectTransform rectTransform = tutorial.GetComponent<RectTransform>();
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.offsetMin = Vector2.zero;

        tutorial.GetComponent<TutorialScreen>().InitializeLevelTutorial(scrollRect, _level);
    }

    IEnumerator FocusOnSelected(RectTransform _rectTransform)
    {
        yield return new WaitForEndOfFrame();
        // Waits two end-of-frame points before reading layout sizes and positions.
        yield return new WaitForEndOfFrame();

        int levelSpacing = 3; // look at AdjustablePanel
        // The scroll range is widened by half a viewport above and below the content. With content
        // 1000 high and a viewport 400 high, it runs from -200 to 1200.
        float maxHeight = scrollRect.content.rect.height + scrollRect.viewport.rect.height * 0.5f;
        float minHeight = -(scrollRect.viewport.rect.height * 0.5f);

        float to = Mathf.Abs(_rectTransform.anchoredPosition.y);
        float from = (_rectTransform.rect.height * _rectTransform.pivot.y);

        // Distance from the top of the content to the button's centre. With anchored y -500,
        // height 100 and pivot 0.5, that is 500 - 50 + 50 = 500.
        float middlePos = to - from + (_rectTransform.rect.height * 0.5f);

        float norm = Mathf.InverseLerp(minHeight, maxHeight, middlePos);
        // With the example sizes, norm is (500 + 200) / 1400 = 0.5 and extra is 200 / 1000 = 0.2.
        // GameUtils.Remap then receives the range -0.2 to 1.2 with 0 to 1 as the target.
        float extraNormalizedValue = Mathf.Abs(minHeight) / scrollRect.content.rect.height;
        float newNormalizedPosition = GameUtils.Remap(norm, -extraNormalizedValue, 1.0f + extraNormalizedValue, 0.0f, 1.0f);
        
        Debug.Log("gameobject: " + _rectTransform.anchoredPosition);
        Debug.Log("normalizedPosition: " + newNormalizedPosition);

        scrollRect.verticalNormalizedPosition = newNormalizedPosition;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is ignored completely while a tutorial screen is open.
            if(!TutorialScreen.isOpen)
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

    void OnButtonLevelPressed(string _identifier)
    {
        GameUtils.Log("OnButtonLevelPressed");
        Model.Instance.SetSelectedLevel(_identifier);
        SceneTransition.Instance.TransitionToScene("scene_level");
    }

    public void OnButtonBackPressed()
    {
        GameUtils.Log("OnButtonBackPressed");
        SceneTransition.Instance.TransitionToScene("scene_packs");
    }
}
