/*
 * Builds each scene and prefab in code. Register binds names to builder methods, and each builder
 * creates GameObjects through Make and its helpers, adds the game's scripts and fills their fields
 * as a scene file would. Public fields are assigned directly, private ones go through SetField,
 * and a popup's title goes through reflection in BuildPopup. Prefab builders return a parentless
 * root, while scene builders leave their canvas as a root. Register must run before the first
 * scene load, as Program.Start does; it also loads the letter sprites and sets the menu's house
 * ad.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The game's scenes and prefabs, as Unity's scene and prefab files would hold them: only the
/// objects, names and fields the scripts use, with blank art. scene_level stands in for the game
/// screen, which is not part of this project.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The same slot name goes to the ad set in Register and to the menu's AVAdRenderer, so the
    /// renderer finds that ad; changing it here changes both.
    /// </summary>
    public const string houseAdSlot = "main_menu_banner";

    public static void Register()
    {
        // These scene names are the ones passed to SceneManager.LoadScene; scene_mainmenu is the
        // one Program.Start opens.
        Engine.RegisterScene("scene_mainmenu", BuildMainMenu);
        Engine.RegisterScene("scene_packs", BuildPacks);
        Engine.RegisterScene("scene_levels", BuildLevels);
        Engine.RegisterScene("scene_level", BuildLevel);

        // These prefab paths are the ones passed to Resources.Load by the builders below and by
        // the scripts, as in BuildPacks and BuildLevel.
        Engine.RegisterPrefab("prefabs/coin_animation", BuildCoinAnimation);
        // Both generic popups share one builder; only the object name and the buttons differ.
        Engine.RegisterPrefab("prefabs/generic_popup", () => BuildGenericPopup("generic_popup", false));
        Engine.RegisterPrefab("prefabs/generic_popup_question", () => BuildGenericPopup("generic_popup_question", true));
        Engine.RegisterPrefab("prefabs/daily_rewards", BuildDailyRewards);
        // These three popups have no script beyond Popup: just a title and a close button that
        // destroys them.
        Engine.RegisterPrefab("prefabs/rateus", () => BuildPopup<Popup>("rateus", "RATE US", true).gameObject);
        Engine.RegisterPrefab("prefabs/settings", () => BuildPopup<Popup>("settings", "SETTINGS", true).gameObject);
        Engine.RegisterPrefab("prefabs/info", () => BuildPopup<Popup>("info", "INFO", true).gameObject);
        Engine.RegisterPrefab("prefabs/shop", BuildShop);
        Engine.RegisterPrefab("prefabs/tutorial_nextlevel", BuildTutorial);
        Engine.RegisterPrefab("prefabs/level_complete", BuildLevelComplete);
        Engine.RegisterPrefab("prefabs/adjustable_panel", BuildAdjustablePanel);
        Engine.RegisterPrefab("prefabs/pack_button", BuildPackButton);
        Engine.RegisterPrefab("prefabs/level_button", BuildLevelButton);

        List<Object> letters = new List<Object>();
        // The letters are stored a to z, so index 0 is a and 25 is z, matching
        // GameUtils.GetLetterSpriteIndex: 'C' gives 2, the sprite named c.
        for (char letter = 'a'; letter <= 'z'; ++letter)
        {
            letters.Add(Resources.Load<Sprite>("sprites/sprite_letters_small/" + letter));
        }
        Engine.RegisterAssets("sprites/sprite_letters_small", letters.ToArray());

        // The house-ad service holds one ad for the menu's slot: another game's.
        PluginInterface.HouseAdInstance.SetAdForSlot(houseAdSlot, new AVHouseAd { slotId = houseAdSlot, adURL = "com.example.othergame", image = Resources.Load<Texture>("ads/othergame") });
    }

    static void BuildMainMenu()
    {
        Transform canvas = MakeCanvas();
        MainMenu menu = Make("MainMenu", canvas).AddComponent<MainMenu>();
        // mainCanvas is private in MainMenu, so it is set by reflection.
        SetField(menu, "mainCanvas", canvas);
        MakeButton("btnPlay", canvas, menu.OnButtonPlayPressed, "PLAY");
        MakeButton("btnSettings", canvas, menu.OnButtonSettingsPressed, "SETTINGS");
        MakeButton("btnShop", canvas, menu.OnButtonShopPressed, "SHOP");
        MakeButton("btnInfo", canvas, menu.OnButtonInfoPressed, "INFO");
        MakeTopCoins(canvas);

        // The ad strip is 1080 wide, the full canvas width, and placed 880 down in the canvas's
        // local space.
        GameObject houseAd = Make("house_ad", canvas, 1080, 160);
        houseAd.transform.localPosition = new Vector3(0, -880);
        AVAdRenderer renderer = houseAd.AddComponent<AVAdRenderer>();
        renderer.slotName = houseAdSlot;
        renderer.defaultLocationAndroid = "market://search?q=pub:example";
        // btnAd has no label, so Print shows it by name only. btnAdClose sits on the same strip,
        // and both hand their clicks to the renderer.
        MakeButton("btnAd", houseAd.transform, renderer.Click, null);
        MakeButton("btnAdClose", houseAd.transform, renderer.Close, "X");
    }

    static void BuildPacks()
    {
        Transform canvas = MakeCanvas();
        ScrollRect scrollRect = MakeScrollRect(canvas);
        // content starts 0 high with its pivot at the top, so as the layout group stacks panels 20
        // apart, it grows downward from the top of the viewport.
        GameObject content = Make("content", scrollRect.viewport, 1000, 0);
        ((RectTransform)content.transform).pivot = new Vector2(0.5f, 1.0f);
        content.AddComponent<VerticalLayoutGroup>().spacing = 20;
        // The same RectTransform is handed to PackMenu below, so the menu fills exactly what the
        // scroll rect scrolls.
        scrollRect.content = (RectTransform)content.transform;

        PackMenu menu = Make("PackMenu", canvas).AddComponent<PackMenu>();
        menu.content = scrollRect.content;
        menu.scrollRectTransform = (RectTransform)scrollRect.transform;
        menu.txtTitle = MakeText("txtTitle", canvas, "PACKS");
        // Both paths are prefabs registered in Register, so these loads get the objects their
        // builders make.
        menu.adjustablePanelPrefab = Resources.Load<GameObject>("prefabs/adjustable_panel");
        menu.packButtonPrefab = Resources.Load<GameObject>("prefabs/pack_button");
        MakeButton("btnBack", canvas, menu.OnButtonBackPressed, "BACK");
        MakeTopCoins(canvas);
    }

    static void BuildLevels()
    {
        Transform canvas = MakeCanvas();
        LevelMenu menu = Make("LevelMenu", canvas).AddComponent<LevelMenu>();
        // LevelMenu receives the whole scroll rect, whereas PackMenu gets only its content and
        // transform.
        menu.scrollRect = MakeScrollRect(canvas);
        menu.scrollRectTransform = (RectTransform)menu.scrollRect.transform;
        menu.adjustablePanelPrefab = Resources.Load<GameObject>("prefabs/adjustable_panel");
        menu.levelButtonPrefab = Resources.Load<GameObject>("prefabs/level_button");
        menu.cupCakes = new List<Sprite>();
        // cupCakes[0] to [2] hold cupcake_1 to cupcake_3, in that order.
        for (int i = 1; i <= 3; ++i)
        {
            menu.cupCakes.Add(Resources.Load<Sprite>("sprites/cupcake_" + i));
        }
        MakeButton("btnBack", canvas, menu.OnButtonBackPressed, "BACK");
    }

    /// <summary>
    /// Stands in for the game screen: btnSolve does what the game does when the level is solved.
    /// </summary>
    static void BuildLevel()
    {
        Transform canvas = MakeCanvas();
        // The level is read when the scene is built, so the Model's selected level has to be set
        // before scene_level loads. Its name and completeValue are captured here for the popup.
        LevelData level = Model.Instance.GetSelectedLevel();
        MakeText("txtLevel", canvas, level.name);
        MakeTopCoins(canvas);
        // solve is declared first so the click handler can refer to its own button; it is assigned
        // before any click can happen.
        Button solve = null;
        solve = MakeButton("btnSolve", canvas, delegate ()
        {
            // The button hides itself first, then the Model records the completion, and only after
            // that is the popup made and initialised.
            solve.gameObject.SetActive(false);
            Model.Instance.CurrentLevelComplete();
            GameObject popup = Object.Instantiate(Resources.Load<GameObject>("prefabs/level_complete"));
            // The popup is parented to the scene's canvas, so it prints under it.
            popup.transform.SetParent(canvas);
            LevelCompletePopup levelComplete = popup.GetComponent<LevelCompletePopup>();
            levelComplete.Initialize(level.name, level.completeValue);
            // The popup's show animation fires these two events, in this order.
            levelComplete.OnAnimationPlayIntroSFX();
            levelComplete.OnAnimationShowComplete();
        }, "SOLVE");
    }

    static GameObject BuildCoinAnimation()
    {
        // The coin has no parent, so whoever instantiates it places it; txtValue starts empty and
        // is filled by CoinRewardAnimation.Initialize.
        Image coin = MakeImage("coin_animation", null, "sprites/coin");
        coin.gameObject.AddComponent<CoinRewardAnimation>().txtValue = MakeText("txtValue", coin.transform, "");
        return coin.gameObject;
    }

    static GameObject BuildGenericPopup(string _name, bool _question)
    {
        // GenericPopup has a public txtTitle, so BuildPopup wires the empty title here; Initialize
        // later writes both title and message.
        GenericPopup popup = BuildPopup<GenericPopup>(_name, "", false);
        popup.txtMessage = MakeText("txtMessage", popup.transform, "");
        // A question gets Yes and No, which pass true or false to the question callback; a message
        // gets only OK, which runs the plain callback.
        if (_question)
        {
            MakeButton("btnYes", popup.transform, popup.OnButtonYesPressed, "YES");
            MakeButton("btnNo", popup.transform, popup.OnButtonNoPressed, "NO");
        }
        else
        {
            MakeButton("btnOk", popup.transform, popup.OnButtonOkPressed, "OK");
        }
        return popup.gameObject;
    }

    static GameObject BuildDailyRewards()
    {
        DailyRewards popup = BuildPopup<DailyRewards>("daily_rewards", "DAILY REWARD", false);
        // txtDay is written by DailyRewards.OnEnable as "DAY n"; this popup is built without a
        // close button.
        popup.txtDay = MakeText("txtDay", popup.transform, "");
        MakeButton("btnClaim", popup.transform, popup.OnButtonClaimPressed, "CLAIM");
        return popup.gameObject;
    }

    static GameObject BuildShop()
    {
        ShopPopup popup = BuildPopup<ShopPopup>("shop", "SHOP", true);
        // The store stand-in loads no products, so the spinner keeps turning.
        MakeImage("spinner", popup.transform, "sprites/spinner").gameObject.AddComponent<LoadingAnimation>();
        return popup.gameObject;
    }

    /// <summary>
    /// A popup with its title (txtTitle, where the script has one) and, if asked, a close button.
    /// </summary>
    static T BuildPopup<T>(string _name, string _title, bool _closeButton) where T : Popup
    {
        // Every popup is 900 by 1200 with no parent; the code that instantiates it decides where
        // it goes.
        T popup = Make(_name, null, 900, 1200).AddComponent<T>();
        Text title = MakeText("txtTitle", popup.transform, _title);
        // GetField with no flags finds only a public field of that exact name. Where T has none,
        // as with Popup itself, the title still shows, but no script field points to it.
        FieldInfo field = typeof(T).GetField("txtTitle");
        if (field != null)
        {
            field.SetValue(popup, title);
        }
        if (_closeButton)
        {
            // The button is bound to the virtual Close, so a subclass's override runs when it is
            // pressed.
            MakeButton("btnClose", popup.transform, popup.Close, "CLOSE");
        }
        return popup;
    }

    static GameObject BuildTutorial()
    {
        // The tutorial covers the whole canvas size; InitializeLevelTutorial later moves pointer
        // onto the first level button.
        TutorialScreen tutorial = Make("tutorial_nextlevel", null, 1080, 1920).AddComponent<TutorialScreen>();
        MakeText("txtMessage", tutorial.transform, "Tap a level to play it");
        tutorial.pointer = (RectTransform)MakeImage("pointer", tutorial.transform, "sprites/pointer").transform;
        MakeButton("btnTutorialOk", tutorial.transform, tutorial.OnButtonPressed, "OK");
        return tutorial.gameObject;
    }

    static GameObject BuildLevelComplete()
    {
        LevelCompletePopup popup = Make("level_complete", null, 1080, 1920).AddComponent<LevelCompletePopup>();
        popup.txtTitle = MakeText("txtTitle", popup.transform, "");
        popup.txtPackName = MakeText("txtPackName", popup.transform, "");
        popup.levelComplete = Resources.Load<AudioClip>("sounds/level_complete");
        popup.levelComplete.length = 1.5f;

        GameObject rays = MakeImage("wellDoneRays", popup.transform, "sprites/rays").gameObject;
        popup.wellDoneRays = rays.AddComponent<WellDoneRays>();
        // The rays object is made inactive, so Print leaves it out until something activates it.
        rays.SetActive(false);
        popup.wellDoneMessage = MakeImage("wellDoneMessage", popup.transform, null);
        // wellDoneMessage starts with no sprite; wellDoneMessages holds well_done_1 to well_done_3
        // at indices 0 to 2.
        popup.wellDoneMessages = new List<Sprite>();
        for (int i = 1; i <= 3; ++i)
        {
            popup.wellDoneMessages.Add(Resources.Load<Sprite>("sprites/well_done_" + i));
        }

        // Next and Rate sit side by side at x -200 and 200. Each carries its coin image and reward
        // text as children, so hiding a button also drops them from Print.
        popup.btnNext = MakeButton("btnNext", popup.transform, popup.OnButtonNextPressed, "NEXT").gameObject;
        popup.btnNext.transform.localPosition = new Vector3(-200, -400);
        popup.nextCoin = MakeImage("nextCoin", popup.btnNext.transform, "sprites/coin").gameObject;
        // txtNextReward is private in LevelCompletePopup, unlike txtRateReward, so it goes through
        // SetField.
        SetField(popup, "txtNextReward", MakeText("txtNextReward", popup.btnNext.transform, ""));

        popup.btnRate = MakeButton("btnRate", popup.transform, popup.OnButtonRatePressed, "RATE").gameObject;
        popup.btnRate.transform.localPosition = new Vector3(200, -400);
        popup.rateCoin = MakeImage("rateCoin", popup.btnRate.transform, "sprites/coin").gameObject;
        popup.txtRateReward = MakeText("txtRateReward", popup.btnRate.transform, "");

        popup.btnClose = MakeButton("btnClose", popup.transform, popup.OnButtonClosePressed, "CLOSE").gameObject;
        popup.btnSkip = MakeButton("btnSkip", popup.transform, popup.OnButtonSkipPressed, "SKIP").gameObject;
        return popup.gameObject;
    }

    static GameObject BuildAdjustablePanel()
    {
        // Root and content both start 0 high with a top pivot, so the panel grows downward as the
        // layout groups stack the title, the content and the buttons added to it; content spacing
        // is 3.
        GameObject root = Make("adjustable_panel", null, 1000, 0);
        ((RectTransform)root.transform).pivot = new Vector2(0.5f, 1.0f);
        root.AddComponent<VerticalLayoutGroup>();
        AdjustablePanel panel = root.AddComponent<AdjustablePanel>();
        panel.txtTitle = MakeText("txtTitle", root.transform, "");
        // The complete mark is a child of the title, so it prints under the title's line.
        panel.complete = MakeImage("complete", panel.txtTitle.transform, "sprites/complete").gameObject;
        GameObject content = Make("content", root.transform, 1000, 0);
        ((RectTransform)content.transform).pivot = new Vector2(0.5f, 1.0f);
        content.AddComponent<VerticalLayoutGroup>().spacing = 3;
        panel.content = (RectTransform)content.transform;
        return root;
    }

    static GameObject BuildPackButton()
    {
        // The click handler is added after the button is made, because the PackButton it calls can
        // only be added once the button's object exists.
        Button button = MakeButton("pack_button", null, null, null);
        ((RectTransform)button.transform).sizeDelta = new Vector2(1000, 200);
        PackButton pack = button.gameObject.AddComponent<PackButton>();
        button.onClick.AddListener(pack.OnButtonPressed);
        pack.txtName = MakeText("txtName", button.transform, "");
        pack.txtDessertCount = MakeText("txtDessertCount", button.transform, "");
        pack.play = MakeImage("play", button.transform, "sprites/play").gameObject;
        pack.locked = MakeImage("locked", button.transform, "sprites/locked").gameObject;
        pack.badge = MakeImage("badge", button.transform, "sprites/badge").gameObject;
        return button.gameObject;
    }

    static GameObject BuildLevelButton()
    {
        Button button = MakeButton("level_button", null, null, null);
        ((RectTransform)button.transform).sizeDelta = new Vector2(1000, 300);
        LevelButton level = button.gameObject.AddComponent<LevelButton>();
        button.onClick.AddListener(level.OnButtonPressed);
        level.txtLevel = MakeText("txtLevel", button.transform, "");
        level.txtSolved = MakeText("txtSolved", button.transform, "");
        level.play = MakeImage("play", button.transform, "sprites/play").gameObject;
        level.locked = MakeImage("locked", button.transform, "sprites/locked").gameObject;
        // cupCake starts with no sprite, unlike specialLevel.
        level.cupCake = MakeImage("cupCake", button.transform, null);
        ((RectTransform)level.cupCake.transform).sizeDelta = new Vector2(250, 250);
        level.specialLevel = MakeImage("specialLevel", button.transform, "sprites/special_level");
        ((RectTransform)level.specialLevel.transform).sizeDelta = new Vector2(250, 250);
        return button.gameObject;
    }

    static Transform MakeCanvas()
    {
        // Every canvas is a parentless 1080 by 1920 root, so each scene prints from Canvas down.
        return Make("Canvas", null, 1080, 1920).transform;
    }

    static void MakeTopCoins(Transform _canvas)
    {
        // CoinPanel and its Text share the top_coins object, so the coin count prints on that
        // object's line.
        GameObject coins = Make("top_coins", _canvas, 200, 80);
        coins.transform.localPosition = new Vector3(400, 900);
        coins.AddComponent<CoinPanel>().txtCoins = coins.AddComponent<Text>();
    }

    static ScrollRect MakeScrollRect(Transform _canvas)
    {
        // The viewport matches the scroll rect's 1000 by 800 and has a top pivot. Callers supply
        // the content, as BuildPacks does.
        ScrollRect scrollRect = Make("scroll", _canvas, 1000, 800).AddComponent<ScrollRect>();
        GameObject viewport = Make("viewport", scrollRect.transform, 1000, 800);
        ((RectTransform)viewport.transform).pivot = new Vector2(0.5f, 1.0f);
        scrollRect.viewport = (RectTransform)viewport.transform;
        return scrollRect;
    }

    static GameObject Make(string _name, Transform _parent, float _width = 400, float _height = 100)
    {
        GameObject gameObject = new GameObject(_name);
        // Passing false keeps the new object's local values rather than its world position; a null
        // parent leaves it as a root.
        gameObject.transform.SetParent(_parent, false);
        ((RectTransform)gameObject.transform).sizeDelta = new Vector2(_width, _height);
        return gameObject;
    }

    static Text MakeText(string _name, Transform _parent, string _text)
    {
        Text text = Make(_name, _parent).AddComponent<Text>();
        text.text = _text;
        return text;
    }

    static Image MakeImage(string _name, Transform _parent, string _sprite)
    {
        Image image = Make(_name, _parent).AddComponent<Image>();
        // A null path gives an image with no sprite, without calling Resources.Load.
        image.sprite = _sprite == null ? null : Resources.Load<Sprite>(_sprite);
        return image;
    }

    /// <summary>
    /// A button with its label, where it has one, on the same object.
    /// </summary>
    static Button MakeButton(string _name, Transform _parent, UnityAction _onClick, string _label)
    {
        // The label Text shares the button's object, so Print shows name and label on one line. A
        // null label adds no Text, and a null handler adds no listener.
        GameObject gameObject = Make(_name, _parent);
        if (_label != null)
        {
            gameObject.AddComponent<Text>().text = _label;
        }
        Button button = gameObject.AddComponent<Button>();
        if (_onClick != null)
        {
            button.onClick.AddListener(_onClick);
        }
        return button;
    }

    /// <summary>
    /// Sets a private serialized field, as Unity does when it loads a scene.
    /// </summary>
    static void SetField(object _target, string _field, object _value)
    {
        // Only non-public instance fields are searched. A wrong name makes GetField return null,
        // and SetValue then throws a NullReferenceException.
        _target.GetType().GetField(_field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_target, _value);
    }
}
