// The start: builds the scene that the game's scripts expect, as the Unity editor would hold it,
// under an inactive root, wires each public field to the object of that name, then activates it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PelmeNix.GlidyFrogWorldTourDEMO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build makes every object through World, which records it by name, and BuildUI adds the canvas
/// tree the same way. Wire then fills each game script's public Object fields from that name table
/// before the root is activated.
/// </summary>
static class Scene
{
    /// <summary>
    /// Maps a name to an object; the first object given a name keeps it, so a later object of the
    /// same name can't be wired.
    /// </summary>
    static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();

    /// <summary>Fields whose object goes by another name in the scene.</summary>
    static readonly Dictionary<string, string> aliases = new Dictionary<string, string>
    {
        ["nuageGlidyFrog"] = "nuageGlidy",
        ["detecteurDeBombe"] = "detecteur",
        ["flyingfrogSR"] = "detecteur",
        ["uiMessagePanelRectTransform"] = "uiMessagePanel",
        ["uiTextHardcoreBestScore_fitter"] = "uiTextHardcoreBestScore",
        ["uiTextHardcoreBestScore_surligne_fitter"] = "uiTextHardcoreBestScore_surligne",
        ["uiTextHardcoreScoreBehindSlider_RT"] = "uiTextHardcoreScoreBehindSlider",
        ["uiTextHardcoreScoreBehindSlider_surligne_RT"] = "uiTextHardcoreScoreBehindSlider_surligne",
    };

    internal static void Build()
    {
        var root = new GameObject("Scene");
        // Everything is built below an inactive root, so no object is active in the hierarchy
        // until the last step, after every field is wired.
        root.SetActive(false);

        var camera = World("camera", root).AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        // Under an orthographic projection, a size of 5 puts the view's top edge 5 world units
        // above its centre.
        camera.orthographicSize = 5;

        // These are two background copies, and only fond2 is the repeater; both scroll with yvel
        // -1 and gravity off.
        foreach (var (name, isRepeater) in new[] { ("fond1", false), ("fond2", true) })
        {
            var fond = World(name, root, Blank("fond", 64, 128));
            fond.AddComponent<FullwidthSprite>();
            fond.AddComponent<RepeatingBackground>().isRepeater = isRepeater;
            fond.AddComponent<Rigidbody2D>().gravityScale = 0;
            fond.AddComponent<ScrollingObject>().yvel = -1;
        }

        var nuage = World("nuageGlidy", root, Blank("nuage", 300, 100));
        // The cloud is a world object given a RectTransform, which holds its 3 by 1 size.
        nuage.AddComponent<RectTransform>().sizeDelta = new Vector2(3, 1);
        nuage.transform.position = new Vector3(0, -4.3f, 0);

        // The frog: the tongue on the root, the body with its collider and bomb detector below it.
        var frog = World("glidyFrog", root);
        frog.transform.position = new Vector3(0, -3.5f, 0);
        // Fields named detecteur, detecteurDeBombe and flyingfrogSR all resolve to this body
        // object through the aliases.
        var detecteur = World("detecteur", frog, Blank("flyingfrog"));
        detecteur.AddComponent<CapsuleCollider2D>();
        detecteur.AddComponent<DetecteurBombe>();
        World("expl", detecteur, Blank("explosion")).AddComponent<Explosion>();
        World("langue", frog, Blank("langue", 16, 16)).SetActive(false);
        frog.AddComponent<SnappingTongue>();

        var bombe = World("bombe", root, Blank("bombe"));
        bombe.transform.position = new Vector3(0, 20, 0);
        bombe.AddComponent<CircleCollider2D>().isTrigger = true;
        bombe.AddComponent<Rigidbody2D>().gravityScale = 0;
        bombe.AddComponent<Bombe>();
        // The bomb waits inactive at y 20, as a trigger with no gravity.
        bombe.SetActive(false);
        var warningDeBombe = World("warningDeBombe", root);
        World("doitClignoter", warningDeBombe, Blank("warning"));
        warningDeBombe.AddComponent<FaitClignoter>();
        warningDeBombe.SetActive(false);
        World("warningDeMoucheToxique", root, Blank("danger", 32, 32)).transform.position = new Vector3(0, 0.5f, 0);
        World("fingerTouch", root, Blank("finger", 48, 48));

        // Each manager lives on its own object named after its type's Name, such as an object
        // "UIManager" holding UIManager.
        foreach (var manager in new[] { typeof(AssetsLoadingHelper), typeof(LoadingScreen), typeof(LocalizationManager), typeof(SpriteFactory),
            typeof(SceneManager), typeof(StarsManager), typeof(StuffManager), typeof(LevelSelector), typeof(UIManager), typeof(Deroulement),
            typeof(BulleBDManager), typeof(TutorialManager), typeof(GooglePlayGamesServicesClient) })
        {
            World(manager.Name, root).AddComponent(manager);
        }

        BuildUI(Ui("Canvas", root));

        // The components are copied before wiring. A missing object or component throws
        // InvalidOperationException, which Main does not catch, so a scene mismatch stops startup.
        foreach (var behaviour in Engine.components.OfType<MonoBehaviour>().ToArray())
        {
            Wire(behaviour);
        }
        root.SetActive(true);
    }

    /// <summary>
    /// The canvas children are built in sibling order, which is also the order Show lists them in.
    /// </summary>
    static void BuildUI(GameObject canvas)
    {
        var loading = Ui("uiPelmeNixLoadingPanel", canvas);
        Ui("loadingSlider", loading).AddComponent<Slider>();
        Ui("uiLoadingSpinner", loading).AddComponent<RotatingObject>().z = -5;

        var top = Ui("topLayout", canvas);
        Ui("uiGameTitle", top);
        Ui("uiIconCloudLeaderboard", top).AddComponent<Image>();
        var best = Ui("uiHardcoreBestScore", top);
        foreach (var name in new[] { "uiTextHardcoreBestScore", "uiTextHardcoreBestScore_surligne" })
        {
            Label(name, best, null);
            // Each best-score label gets a ContentSizeFitter, the component the _fitter aliases
            // lead to.
            named[name].AddComponent<ContentSizeFitter>();
        }

        var menu = Ui("uiMenuPanel", canvas);
        Button("uiBtnReprendre", menu, "BTN_RESUME");
        // Icons and captions go under the button object found by name, so they become children of
        // that button.
        Ui("uiBtnReprendreIcone", named["uiBtnReprendre"]).AddComponent<Image>();
        Button("uiBtnNouvellePartie", menu, "BTN_NEW_GAME");
        Button("uiBtnCurrentWorldTour", menu);
        Button("uiBtnSpendStarsPanel", menu);
        Button("uiBtnSound", menu);
        Ui("soundIcon", named["uiBtnSound"]).AddComponent<Image>();
        Button("uiBtnInfo", menu);
        Button("uiBtnPlayGames", menu);
        Button("uiBtnMenuBuyFullVersion", menu);
        Button("uiBtnQuitter", menu, "BTN_QUIT");
        Button("uiBtnPelmeNix", canvas);

        var modes = Ui("uiGameModesPanel", canvas);
        Button("uiHardcoreModeBtn", modes, "BTN_HARDCORE");
        Button("uiBtnTraining", modes, "BTN_TRAINING");
        Button("uiBtnTutorial", modes, "BTN_TUTORIAL");
        Button("uiBtnCloseGameModesPanel", modes);
        Ui("uiTutorialSelectionPanel", canvas);

        var info = Ui("uiInfoPanel", canvas);
        var infoText = Ui("uiInfoTextPanel", info);
        infoText.GetComponent<RectTransform>().sizeDelta = new Vector2(480, 40);
        infoText.AddComponent<Image>().sprite = Blank("panel", 16, 16);
        Label("uiTxtInfo", infoText, "TXT_INFO").GetComponent<RectTransform>().sizeDelta = new Vector2(460, 0);
        Button("uiBtnInfoSize", infoText);
        Ui("caret", named["uiBtnInfoSize"]).AddComponent<Image>();
        // The info panel is fixed at 480 by 40 with a 460-wide text, and its two heights are both
        // set to 40.
        var twoSized = infoText.AddComponent<TwoSizedPanel>();
        twoSized.heightMin = 40;
        twoSized.heightMax = 40;
        twoSized.dynamicHeightMax = true;
        Button("uiBtnReadManual", info);
        Button("uiBtnCloseInfoPanel", info);

        var playGames = Ui("uiPlayGamesPanel", canvas);
        Label("uiTxtPlayGamesAuthStatus", playGames, null);
        Label("uiTxtBtnPlayGamesSignedInAs", playGames, null);
        Button("uiBtnPlayGamesSignIn", playGames);
        Label("uiTxtBtnPlayGamesSignIn", named["uiBtnPlayGamesSignIn"], null);
        Button("uiBtnPlayGamesLeaderboard", playGames);
        Label("uiTxtPlayGamesSavedGameStatus", playGames, null);
        Button("uiBtnClosePlayGamesPanel", playGames);
        Ui("uiWarningLoadingSavedGamePanel", canvas);

        var spendStars = Ui("uiSpendStarsPanel", canvas);
        Ui("uiSpendStarsAccessoriesPanelContent", spendStars);
        Ui("uiSpendStarsLevelsPanelContent", spendStars);
        Button("uiBtnSpendStarsBuyFullVersion", spendStars);
        Button("uiBtnCloseSpendStarsPanel", spendStars);

        var selectLevel = Ui("uiSelectLevelPanel", canvas);
        for (int i = 1; i <= 8; i++)
        {
            // {i:00} pads to two digits, giving uiBtnSelectLevel01 to uiBtnSelectLevel08; each
            // starts not interactable, so Show marks it disabled.
            var level = Button($"uiBtnSelectLevel{i:00}", selectLevel);
            level.GetComponent<Button>().interactable = false;
            Label($"uiTxtBtnSelectLevel{i:00}Cost", level, null);
            Ui($"uiImgLevel{i:00}LockedUnlocked", level).AddComponent<Image>();
        }
        Button("uiBtnSelectLevelBuyFullVersion", selectLevel);
        Button("uiBtnCloseSelectLevelPanel", selectLevel);

        var bar = Ui("uiBarPanel", canvas);
        // 270, 930 with a size of 540 by 60 centres a full-width strip on the top 60 pixels of the
        // 540 x 960 screen.
        bar.transform.position = new Vector3(270, 930, 0);
        bar.GetComponent<RectTransform>().sizeDelta = new Vector2(540, 60);
        Button("uiBtnPause", bar);
        Ui("uiBarModeIconImage", bar).AddComponent<Image>();
        var niveau = Ui("uiBarNiveauPanel", bar);
        Label("uiTextNiveau", niveau, null);
        Label("uiTextNiveau_surligne", niveau, null);
        var score = Ui("uiBarScorePanel", bar);
        Label("uiTextHardcoreScore", score, null);
        Label("uiTextHardcoreScore_surligne", score, null);
        Button("uiBtnTrainingPreviousStep", bar);
        Button("uiBtnTrainingNextStep", bar);
        Button("uiBtnReloadTraining", bar);
        Button("uiBtnStopTraining", bar);
        Ui("uiProgressionSlider", canvas).AddComponent<Slider>();

        Button("uiBtnTrainingMessagePanel", canvas);
        Label("uiTxtTrainingMessage", named["uiBtnTrainingMessagePanel"], null);

        var message = Ui("uiMessagePanel", canvas);
        message.AddComponent<Image>();
        Label("uiTxtMessage", message, null);
        Label("uiTxtMessage_surligne", message, null);
        Button("uiBtnNextOrReload", message);
        Ui("btnNextOrReloadIcon", named["uiBtnNextOrReload"]).AddComponent<Image>();
        Label("uiTxtBtnNextOrReload", named["uiBtnNextOrReload"], null);
        Button("uiBtnEndLevelBuyFullVersion", message);
        Button("uiBtnEndLevelLeaderboard", message);

        var scoreStars = Ui("uiScoreStarsPanel", canvas);
        var scoreSlider = Ui("uiScoreSlider", scoreStars);
        scoreSlider.AddComponent<Slider>();
        Label("uiTextHardcoreScoreBehindSlider", scoreSlider, null);
        Label("uiTextHardcoreScoreBehindSlider_surligne", scoreSlider, null);

        var bulle = Ui("bulleBD", canvas);
        Ui("bulleBDTxt", bulle).AddComponent<TextMeshProUGUI>();
        // The comic bubble holds a TextMeshPro text and starts inactive.
        bulle.SetActive(false);
    }

    /// <summary>
    /// Parents the object and zeroes its local position, so it sits on its parent's origin until
    /// moved; a given sprite adds a SpriteRenderer showing it.
    /// </summary>
    static GameObject World(string name, GameObject parent, Sprite sprite = null)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        go.transform.localPosition = Vector3.zero;
        // TryAdd leaves an existing name in place rather than throwing.
        named.TryAdd(name, go);
        if (sprite != null) go.AddComponent<SpriteRenderer>().sprite = sprite;
        return go;
    }

    static GameObject Ui(string name, GameObject parent)
    {
        var go = World(name, parent);
        // UI objects are made like world objects, plus a RectTransform and with no sprite.
        go.AddComponent<RectTransform>();
        return go;
    }

    static GameObject Button(string name, GameObject parent, string labelKey = null)
    {
        var go = Ui(name, parent);
        // An Image comes first, then the Button. With a key, a child label is named after the
        // button plus "Label", so uiBtnReprendre gets uiBtnReprendreLabel keyed BTN_RESUME.
        go.AddComponent<Image>();
        go.AddComponent<Button>();
        if (labelKey != null) Label(name + "Label", go, labelKey);
        return go;
    }

    /// <summary>A text; with a key, LocalizedText fills it once the texts are loaded.</summary>
    static GameObject Label(string name, GameObject parent, string key)
    {
        var go = Ui(name, parent);
        go.AddComponent<Text>();
        if (key != null) go.AddComponent<LocalizedText>().key = key;
        return go;
    }

    /// <summary>Missing art: a blank picture of the given pixel size.</summary>
    static Sprite Blank(string name, int width = 64, int height = 64)
    {
        // The sprite covers the whole texture with its pivot at the centre; its name is what Show
        // prints in image lines.
        var sprite = Sprite.Create(new Texture2D(width, height), new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>Each public field that holds a scene object gets the object named as the field.</summary>
    static void Wire(MonoBehaviour behaviour)
    {
        // Walks from the script's type up its base types and stops at the first type from
        // MonoBehaviour's own assembly, so engine fields are never touched; DeclaredOnly keeps
        // each field to the type that declares it.
        for (var type = behaviour.GetType(); type.Assembly != typeof(MonoBehaviour).Assembly; type = type.BaseType)
        {
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                // Fields of plain types such as int or float are left as they are.
                if (!typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType)) continue;
                // An alias replaces the field name, so uiMessagePanelRectTransform looks up
                // uiMessagePanel.
                string name = aliases.TryGetValue(field.Name, out var alias) ? alias : field.Name;
                if (!named.TryGetValue(name, out var go)) throw new InvalidOperationException($"no object {name} for {type.Name}.{field.Name}");
                // A GameObject field gets the object and a RectTransform field its RectTransform.
                // Any other type gets the first component that is an instance of it, so a base
                // class matches too: SnappingTongue's detecteur gets the DetecteurBombe on the
                // object detecteur.
                object value = field.FieldType == typeof(GameObject) ? go
                    : field.FieldType == typeof(RectTransform) ? go.GetComponent<RectTransform>()
                    : Array.Find(go.GetComponents<Component>(), field.FieldType.IsInstanceOfType);
                // A named object without a matching component also throws, naming the object, the
                // type and the field.
                if (value == null) throw new InvalidOperationException($"{name} has no {field.FieldType.Name} for {type.Name}.{field.Name}");
                field.SetValue(behaviour, value);
            }
        }
    }
}
