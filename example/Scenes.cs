/*
 * Builds the game's scenes in code: Register gives FrameRunner one builder per scene name, and
 * each builder creates the named objects, components, sizes and positions that the scene's scripts
 * look up. A builder creates each parent before it places anything under it or finds anything in
 * it. It chains Size and At onto each new RectTransform and uses Field to fill, by reflection, the
 * serialized references that a scene file would hold. Builders of scenes loaded alone call Common
 * first for a camera and an EventSystem; the rest skip it.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The scenes the game loads, built in code: each holds what the scene's scripts find and read, nothing more.
// Buttons wired in the Unity editor are not wired here; the example's `send` calls their methods.
public static class Scenes
{
    public static void Register()
    {
        FrameRunner.RegisterScene("Top", TopScene);
        FrameRunner.RegisterScene("StageSelect", StageSelectScene);
        FrameRunner.RegisterScene("Game", GameScene);
        FrameRunner.RegisterScene("Game_Clear", GameClearScene);
        FrameRunner.RegisterScene("Game_Pause", GamePauseScene);
        FrameRunner.RegisterScene("HintConfirm", HintConfirmScene);
        FrameRunner.RegisterScene("LevelLock", LevelLockScene);
        FrameRunner.RegisterScene("StageLock", StageLockScene);
        FrameRunner.RegisterScene("Message", MessageScene);
        FrameRunner.RegisterScene("Alert", AlertScene);
        FrameRunner.RegisterScene("RemoveAdDialog", RemoveAdDialogScene);
        FrameRunner.RegisterScene("RecommendApps", RecommendAppsScene);
    }

    // Top panels by Top.Panel number (1..8).
    static readonly string[] Panels = { "Panel_Setting", "Panel_Top", "Panel_Beginner", "Panel_Expert",
        "Panel_Professional", "Panel_Master", "Panel_Demigod", "Panel_Creator" };

    static void TopScene()
    {
        Common();
        Obj("Scripts", null, typeof(Top.GameController));
        var canvas = Ui("Canvas_Main", null).Size(1080, 1920);
        var main = Ui("Panel_Main", canvas).Size(1080, 1920);
        // All eight panels are full-screen children of Panel_Main and are made before Child is
        // called below, because Child only finds objects that already exist.
        foreach (var p in Panels) Ui(p, main).Size(1080, 1920);
        // Transform.Find returns null for a missing name, so Child would throw here if
        // Panel_Setting were not among Panels.
        var setting = Child(main, "Panel_Setting");
        Badge("badge_settings", Ui("Button_Left", canvas).At(-480, 0));
        Ui("Button_Right", canvas).At(480, 0);
        var sound = Ui("Button_Sound", setting).At(0, 300);
        Label("Text_On", sound, "sound_on");
        Label("Text_Off", sound, "sound_off");
        Ui("Button_Restore", setting).At(0, 150);
        var removeAd = Ui("Button_RemoveAd", setting, typeof(Image), typeof(Button));
        Label("Text", removeAd, "remove_ads");
        Badge("badge_remove_ad", removeAd);
        Badge("badge_recommend_apps", Ui("Button_RecommendApps", Child(main, "Panel_Top")).At(0, -300));
        // One button per stage, three to a tier panel (panel ceil(no / 3) + 2).
        foreach (Properties.StageColors stage in Enum.GetValues(typeof(Properties.StageColors)))
        {
            int no = (int)stage;
            var s = stage.ToString();
            // Index (no + 2) / 3 + 1 and y 400 - 300 * ((no - 1) % 3): stage 1 goes to Panels[2],
            // Panel_Beginner, at y 400, stage 2 at 100, stage 3 at -200, and stage 4 to Panels[3]
            // at 400 again. 18 still reaches Panel_Creator; 19 would index past the array.
            Ui("Button_" + char.ToUpper(s[0]) + s.Substring(1), Child(main, Panels[(no + 2) / 3 + 1])).At(0, 400 - 300 * ((no - 1) % 3));
        }
        Obj("Blocks", null);
        Obj("MouseListener", null, typeof(BoxCollider2D), typeof(Top.MouseListener));
        DebugMenuObj();
    }

    static void StageSelectScene()
    {
        Common();
        Obj("Scripts", null, typeof(StageSelect.GameController));
        var canvas = Ui("Canvas_StageSelect", null).Size(1080, 1920);
        // With the default centre anchors, y 860 plus half the 200 height reaches 960, half of
        // 1920, so the header fills the top 200 units of the canvas.
        var header = Ui("Image_Header", canvas, typeof(Image)).Size(1080, 200).At(0, 860);
        Label("Text_Stage", header, "");
        Label("Text_Star", header, "");
        // ScrollContent spans y -900 to 700, which stops 60 units below the header's lower edge at
        // 760 and 60 units above the bottom at -960.
        Ui("ScrollContent", canvas).Size(1080, 1600).At(0, -100);
        DebugMenuObj();
    }

    static void GameScene()
    {
        Common();
        Obj("Scripts", null, typeof(Game.GameController));
        var canvas = Ui("Canvas_Header", null, typeof(CanvasScaler)).Size(1080, 1920);
        canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
        // As in StageSelect, y 880 plus half of 160 gives 960, so the header and Panel_Header,
        // placed the same way, cover the top 160 units.
        Label("Text_Title", Ui("Image_Header", canvas, typeof(Image)).Size(1080, 160).At(0, 880), "");
        Ui("Panel_Header", canvas).Size(1080, 160).At(0, 880);
        DebugMenuObj();
    }

    // Additive over Game; uses Game's EventSystem (it disables it while the bars slide).
    static void GameClearScene()
    {
        Obj("Game_Clear", null, typeof(Game.GameClearController));
        var canvas = Ui("Canvas_Clear", null).Size(1080, 1920);
        var panel = Ui("Panel_Clear", canvas);
        Ui("Image_ButtonBack", panel, typeof(Image)).Size(720, 120).At(0, -400);
        Label("Text_Stage", panel, "").At(0, 200);
        // Next (x 180, width 360) and Home (x -180) span 0 to 360 and -360 to 0. Together they
        // fill the 720 width of Image_ButtonBack at the same y, with the 4-wide Image_Split on
        // their seam at x 0.
        Label("Text", Ui("Button_Next", panel).Size(360, 120).At(180, -400), "Next");
        Ui("Image_Split", panel, typeof(Image)).Size(4, 120).At(0, -400);
        Label("Text", Ui("Button_Home", panel).Size(360, 120).At(-180, -400), "Home");
        Ui("Left_Bars", canvas);
        Ui("Right_Bars", canvas);
        // Image_Cover is the canvas's last child, and uGUI draws later siblings over earlier ones,
        // so it covers the panel and the bars.
        Ui("Image_Cover", canvas, typeof(Image)).Size(1080, 1920);
    }

    static void GamePauseScene()
    {
        Obj("Game_Pause", null, typeof(Game.GamePauseController));
    }

    static void HintConfirmScene()
    {
        Obj("HintConfirm", null, typeof(Dialog.HintConfirmController));
        var canvas = Ui("Canvas_HintConfirm", null).Size(1080, 1920);
        Label("Text_Message", canvas, "hint_confirm_message");
        Label("Text", Ui("Button_OK", canvas).At(180, -200), "ok");
        Label("Text", Ui("Button_Cancel", canvas).At(-180, -200), "cancel");
    }

    static void LevelLockScene()
    {
        Obj("LevelLock", null, typeof(Dialog.LevelLockController));
        var canvas = Ui("Canvas_LevelLock", null).Size(1080, 1920);
        Label("Text_Message", canvas, "level_lock_message");
        Label("Text", Ui("Button_Close", canvas).At(0, -200), "close");
    }

    static void StageLockScene()
    {
        Obj("StageLock", null, typeof(Dialog.StageLockController));
        var back = Ui("Image_Back", Ui("Canvas_StageLock", null).Size(1080, 1920), typeof(Image)).Size(900, 500);
        Label("Text_Message1", back, "");
        Label("Text_Message2", back, "stage_lock_dialog_message");
        Label("Text", Ui("Button_Close", back), "close");
    }

    // Top looks for Canvas_Message to avoid opening a second one.
    static void MessageScene()
    {
        Obj("Message", null, typeof(MessageController));
        var canvas = Ui("Canvas_Message", null).Size(1080, 1920);
        Label("Text_Message", canvas, "");
        Label("Text", Ui("Button_Review", canvas).Size(360, 120).At(180, -200), "review");
        Label("Text", Ui("Button_Close", canvas).Size(360, 120).At(-180, -200), "close");
    }

    static void AlertScene()
    {
        var controller = Obj("Alert", null, typeof(AlertController));
        // Canvas_Alert is created inside this call and given no size; the label's Text goes
        // straight into the controller's text field.
        Field(controller.GetComponent<AlertController>(), "text", Label("Text_Alert", Ui("Canvas_Alert", null), "").GetComponent<Text>());
    }

    static void RemoveAdDialogScene()
    {
        var controller = Obj("RemoveAdDialog", null, typeof(RemoveAdDialogController));
        var canvas = Ui("Canvas_RemoveAdDialog", null).Size(1080, 1920);
        var text = Label("Text", Ui("Button_OK", canvas).At(0, -200), "Remove ads");
        Field(controller.GetComponent<RemoveAdDialogController>(), "removeAdButtonText", text.GetComponent<Text>());
    }

    // Loaded alone from Top; Scripts also holds the root GameController whose Close goes back to Top.
    static void RecommendAppsScene()
    {
        Common();
        var scripts = Obj("Scripts", null, typeof(RecommendApp.RecommendAppList), typeof(GameController));
        var canvas = Ui("Canvas_RecommendApps", null).Size(1080, 1920);
        var content = Ui("ScrollContent", canvas).Size(1080, 1600);
        var loading = Ui("Loading", canvas, typeof(Image), typeof(Indicator));
        // The row prefab: an active row under an inactive holder, so copies start active.
        var holder = Obj("Prefabs", null);
        // The holder is made inactive before the row is added, so the template row is never active
        // in the hierarchy and its scripts do not wake up while it only serves as a template.
        holder.SetActive(false);
        var row = Ui("RecommendAppRow", holder, typeof(Image), typeof(Button), typeof(RecommendApp.RecommendAppRow)).Size(1000, 200);
        var rowScript = row.GetComponent<RecommendApp.RecommendAppRow>();
        // Field finds instance fields of the target's type but not private fields of a base class,
        // so each name must match exactly. A wrong name gives null from GetField and then a
        // NullReferenceException, and a value of the wrong type makes SetValue throw.
        Field(rowScript, "button", row.GetComponent<Button>());
        Field(rowScript, "titleText", Label("Text_Title", row, "").GetComponent<Text>());
        Field(rowScript, "subTitleText", Label("Text_SubTitle", row, "").GetComponent<Text>());
        Field(rowScript, "iconImage", Ui("Image_Icon", row, typeof(Image)).GetComponent<Image>());
        var list = scripts.GetComponent<RecommendApp.RecommendAppList>();
        Field(list, "recommendAppRowPrefab", row);
        Field(list, "scrollViewContent", content);
        Field(list, "loading", loading);
        Field(list, "excludeAppId", "com.example.blocks");
    }

    // ---- helpers ----

    // Camera tagged MainCamera and an EventSystem: every scene that is loaded alone has them.
    static void Common()
    {
        var camera = Obj("Main Camera", null, typeof(Camera));
        // Camera.main returns the first enabled camera tagged MainCamera, so scripts that use it
        // find this one.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        camera.GetComponent<Camera>().orthographicSize = 5;
        Obj("EventSystem", null);
    }

    static void DebugMenuObj() => Obj("DebugMenu", null, typeof(DebugMenu)).tag = "DebugMenu";

    // A GameObject with the given components under parent (local position zero).
    static GameObject Obj(string name, GameObject parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        // Passing false for worldPositionStays keeps the local position, rotation and scale as
        // they are, so Size and At later work relative to the parent.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    // A UI object: a RectTransform plus the given components.
    static GameObject Ui(string name, GameObject parent, params Type[] components) =>
        Obj(name, parent, components.Prepend(typeof(RectTransform)).ToArray());

    static GameObject Label(string name, GameObject parent, string text)
    {
        var go = Ui(name, parent, typeof(Text));
        go.GetComponent<Text>().text = text;
        return go;
    }

    // A badge that hides once its PlayerPrefs key is set (Awake, which reads the key, waits for the build's end).
    static void Badge(string key, GameObject parent) =>
        Ui("Badge", parent, typeof(Image), typeof(BadgeIcon)).GetComponent<BadgeIcon>().DataKey = key;

    /// <summary>
    /// Transform.Find matches a direct child by name, or a path; a missing child gives null and
    /// then a NullReferenceException on .gameObject.
    /// </summary>
    static GameObject Child(GameObject parent, string name) => parent.transform.Find(name).gameObject;

    static GameObject Size(this GameObject go, float w, float h)
    {
        // sizeDelta equals the width and height only while both anchors coincide, as with the
        // default centre anchors that every object here keeps.
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
        return go;
    }

    static GameObject At(this GameObject go, float x, float y)
    {
        // anchoredPosition is measured from the anchor, by default the parent's centre, so At(0,
        // -400) is 400 units below it.
        go.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        return go;
    }

    // Sets a [SerializeField] field, as the scene file would.
    static void Field(object target, string name, object value) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
}
