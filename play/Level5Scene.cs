/*
 * Registers the Level5 scene builder and two popup prefabs with EngineHost. Scene builds the room
 * view with its sprites, lights and floor, then a UI with top buttons, a left tool bar and a
 * second bar, then the speech bubbles and skip button. Last comes a manager object that links the
 * UI and view and holds the particles. DecoraLight builds four lamp styles, each a set of drag
 * parts with matching drop slots, and FloorPaint builds a painting area with icon bars for pens,
 * stickers and background colours.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>The Level5 (party decoration) scene and its DecoraLightPopup and FloorPaintPopup.</summary>
public static class Level5Scene
{
    public static void Register()
    {
        EngineHost.RegisterScene("Level5", Scene);
        EngineHost.RegisterPrefab("DecoraLightPopup", DecoraLight);
        EngineHost.RegisterPrefab("FloorPaintPopup", FloorPaint);
    }

    static void Scene()
    {
        var canvas = Build.Scene();
        var r = Build.Go("Room").transform;
        var v = r.gameObject.AddComponent<PartyDecoaViewController>();
        v.bg = RoomSprite(r, "Bg", 0, 0);
        v.bgColorSprite = RoomSprite(r, "BgColor", 0, -3, true);
        v.bgPaintSprite = RoomSprite(r, "BgPaint", 0, -3);
        v.bgUp = RoomSprite(r, "BgUp", 0, 2);
        var floor = Build.Sprite("Floor", r, 0.5f, -3, 5, 2).GetComponent<Collider2D>();
        for (int i = 0; i < 4; i++)
        {
            // Four empty corner markers on the floor: i = 0 at (-2, 0.7), 1 at (-2, -0.7), 2 at
            // (2, -0.7), 3 at (2, 0.7); i % 3 == 0 puts 0 and 3 on the top row, so the order runs
            // around the rectangle.
            Build.Go("P" + i, floor.transform, i < 2 ? -2 : 2, i % 3 == 0 ? 0.7f : -0.7f);
        }
        v.rubbish1 = Build.Sprite("Rubbish_1", r, 0.5f, -1.5f, 1.2f, 1);
        v.rubbish2 = Build.Sprite("Rubbish_2", r, 2.2f, -3.2f, 1.2f, 1);
        v.rubbish3 = Build.Sprite("Rubbish_3", r, -0.8f, -3.8f, 1.2f, 1);
        v.flower1 = RoomSprite(r, "Flower1", -2, 1.4f, true);
        v.flower2 = RoomSprite(r, "Flower2", 2.5f, 1.4f, true);
        var lights = Build.Go("Lights", r, 0, 4).transform;
        P("Sparkle", lights);
        v.lightLAnim = Build.Go("LightLAnim", lights, -2).AddComponent<Animator>();
        v.lightRAnim = Build.Go("LightRAnim", lights, 2).AddComponent<Animator>();
        // Both light animators start disabled, so the light sprites under them hold still until
        // the animators are enabled.
        v.lightLAnim.enabled = v.lightRAnim.enabled = false;
        v.lightL = Build.Sprite("LightL", v.lightLAnim.transform, 0, 0);
        v.lightR = Build.Sprite("LightR", v.lightRAnim.transform, 0, 0);
        v.decoraLight1 = RoomSprite(r, "DecoraLight1", -1.5f, 3, true);
        v.decoraLight2 = RoomSprite(r, "DecoraLight2", 1.5f, 3);
        v.anim = Build.Go("Anim", r, 0, -1).AddComponent<Spine.Unity.SkeletonAnimation>();

        // Top, Right and Left stand for the anchors the buttons and bars move against.
        var u = Build.Ui("UI", canvas, 0, 0, 768, 1136);
        var ui = Build.Add<PartyDecoaUIController>(u);
        var top = Build.Ui("Top", u, 0, 568);
        ui.btnHome = Build.Ui("btnHome", top, -300, 60);
        ui.btnStore = Build.Ui("btnStore", top, -180, 60);
        ui.btnMoregame = Build.Ui("btnMoregame", top, -300, 60);
        var pr = ui.btnProgress = Build.Ui("btnProgress", Build.Ui("Right", u, 384), 88, 508);
        // btnProgress is built as a bare rect and then given an Image and a Button; the listener
        // passes that rect to ShowChecklistPopup.
        Build.Add<Button>(Build.Add<Image>(pr)).onClick.AddListener(() => ui.ShowChecklistPopup(pr));
        var left = Build.Ui("Left", u, -384);
        var bar = ui.firstBar = Build.Ui("FirstBar", left, -90, 0, 140, 1000);
        Build.Image("Rope", bar, 0, 0, 20, 1000).raycastTarget = false;
        var rubbish = new[] { v.rubbish1, v.rubbish2, v.rubbish3 }.Select(s => s.GetComponent<Collider2D>()).ToArray();
        // Tool1's targets are the three rubbish colliders, and the tool carries a child particle.
        P("Particle", Tool(Build.Image("Tool1", bar, 0, 340, 120, 120), rubbish, v.OnTool1HoverRubbish).transform);
        Build.Button("BtnFlower", bar, 0, 170, () => ui.ShowSecondBar(ui.flowerIcons), 120, 120);
        var deco = Build.Ui("BtnDecoraLight", bar, 0, 0, 120, 120);
        Build.Add<Button>(Build.Add<Image>(deco)).onClick.AddListener(() => ui.ShowDecoraLightPopup(deco));
        Tool(Build.Image("Tool4", bar, 0, -170, 120, 120), new[] { floor }, v.OnTool4Hover);
        Build.Button("BtnLightColor", bar, 0, -340, () => ui.ShowSecondBar(ui.lightColorIcons), 120, 120);
        ui.secondBar = Build.Image("SecondBar", left, -120, 0, 150, 1136).rectTransform;
        Build.Ui("Content", Build.Ui("Viewport", Build.Ui("ScrollBar", ui.secondBar)));
        Build.Button("BtnBack", ui.secondBar, 0, -515, () => ui.HideSecondBar(), 80, 80);
        // Both icon bars hang under the UI root, not secondBar, and are laid out vertically; the
        // flower bar locks its first two icons and the colour bar none.
        ui.flowerIcons = Icons("FlowerIcons", u, "Flower_", 1, 9, 2, v.ChangeFlower, null);
        ui.lightColorIcons = Icons("LightColorIcons", u, "Color_", 1, 10, 0, v.ChangeLightColor, null);

        v.talkController = FrameworkPrefabs.Talk(canvas);
        v.btnSkip = Build.Button("btnSkip", canvas, -300, -480, v.OnClickSkip, 140, 90).transform;
        v.btnSkip.localScale = Vector3.zero;

        var g = Build.Go("PartyDecoaManager");
        g.AddComponent<SpriteLayerInputManager>();
        var m = g.AddComponent<PartyDecoaManager>();
        // Each file name gets the level's folder as a prefix, giving paths such as Level5/bg.jpg.
        m.preloadPaths = new[] { "bg.jpg", "BgUp.png", "Rubbish_1.png", "Rubbish_2.png", "Rubbish_3.png", "LV5_Anim.png" }.Select(p => "Level5/" + p).ToArray();
        m.uiController = ui;
        m.viewController = v;
        m.lv5AnimMat = new Material();
        m.levelfinishParticle = P("LevelFinish", g.transform);
        m.quanpingParticle = P("Quanping", g.transform);
        m.quanpingsmallParticle = P("QuanpingSmall", g.transform);
        m.togetherParticle = P("Together", g.transform);
        m.replaceParticle = P("Replace", g.transform);
    }

    static GameObject DecoraLight()
    {
        var p = FrameworkPrefabs.Popup<DecoraLightPopupController>("DecoraLightPopup", 700, 1000);
        var c = p.container;
        p.preloadPaths = Enumerable.Range(1, 4).Select(i => "Level5/decoalight/select/" + i + ".png").ToArray();
        // The style buttons are named Style1 to Style4, so Substring(5) drops the five letters of
        // Style and passes the number text, such as "3".
        p.styles = Icons("Styles", c, "Style", 1, 4, 1, g => p.OnSelectSytle(g.name.Substring(5)), null, true);
        p.bgKuang = Off(Build.Image("BgKuang", c, 0, 137, 400, 400));
        for (int s = 1; s <= 4; s++)
        {
            var select = Build.Ui("Select" + s, c);
            Build.Image("Bottom", select, 0, 137, 300, 300);
            Off(Build.Image("Top", select, 0, 137, 300, 300));
            var slots = Build.Ui("BottomPart", select, 0, 137);
            var parts = Build.Ui("Parts", select, 0, -300);
            // Style 1 has four parts; styles 2 to 4 have five each.
            for (int i = 1; i <= (s == 1 ? 4 : 5); i++)
            {
                // Every slot covers the lamp's centre; the pieces fly apart to the same layout in the tray below.
                var slot = Build.Ui("Part" + i, slots, i < 5 ? i % 2 * 120 - 60 : 0, i < 5 ? (i < 3 ? 60 : -60) : 0).gameObject.AddComponent<BoxCollider2D>();
                slot.size = new Vector2(160, 160);
                var part = Build.Image("Part" + i, parts, 0, 0, 80, 80);
                // Each part starts at the tray origin, turned 40 degrees more than the one before
                // (40 for part 1 up to 200 for part 5).
                part.transform.localEulerAngles = new Vector3(0, 0, 40 * i);
                // Each part's only target is the slot with the same number.
                Tool(part, new Collider2D[] { slot }, p.OnPartHover);
            }
            select.gameObject.SetActive(false);
        }
        var tip = Build.Image("HandTip", c, 40, -300, 80, 80);
        tip.raycastTarget = false;
        p.handTip = Off(tip);
        return p.gameObject;
    }

    static GameObject FloorPaint()
    {
        var p = FrameworkPrefabs.Popup<FloorPaintPopupController>("FloorPaintPopup", 768, 1136);
        var c = p.container;
        // The paint area (x -244..384, y -408..468) takes no raycast, so SpriteLayerInputManager gets the sticker presses.
        p.GetComponent<Image>().raycastTarget = c.GetComponent<Image>().raycastTarget = false;
        p.bg = Build.Image("Bg", c, 70, 30, 628, 876);
        p.bg.raycastTarget = false;
        p.paintCanvas = Build.Add<RenderTexturePainter>(Build.Ui("PaintCanvas", c, 70, 30, 628, 876));
        p.paintCanvas.canvasMat = p.maskMat = new Material();
        // (-244, -408) is the bottom-left corner of the 628x876 area centred at (70, 30): 70 - 314
        // and 30 - 438.
        p.stickerContainer = Build.Ui("StickerContainer", c, -244, -408, 628, 876);
        p.rect = Build.Ui("Rect", c, 70, 30);
        // TopLeft and BottomRight mark the area's corners at half its size, ±314 and ±438 from
        // Rect's centre.
        Build.Ui("TopLeft", p.rect, -314, 438);
        Build.Ui("BottomRight", p.rect, 314, -438);
        p.screenShotCamera = Build.Go("ScreenShotCamera", c).AddComponent<Camera>();
        p.screenShotCamera.gameObject.SetActive(false);
        var tools = Build.Image("LeftBar", c, -314, 0, 140, 1136).transform;
        p.secondContent = Build.Ui("Content", Build.Image("SecondBar", c, 70, -488, 628, 160).transform, 0, 0, 600, 120);
        // Pens are numbered from Item_0 and none is locked; stickers lock their first two and
        // background colours none; each icon gets a child named Color or Icon.
        p.penIcons = Icons("PenIcons", c, "Item_", 0, 6, 0, p.ChangePenColor, "Color", true);
        p.stickerIcons = Icons("StickerIcons", c, "Sticker_", 1, 6, 2, p.AddSticker, "Icon", true);
        p.bgColorIcons = Icons("BgColorIcons", c, "Bg_", 1, 5, 0, p.ChangeBgColor, "Color", true);
        var group = Build.Add<ToggleGroup>(p.bgColorIcons);
        // allowSwitchOff lets every toggle be off at once; each icon's Check image serves as its
        // toggle graphic.
        group.allowSwitchOff = true;
        foreach (Transform icon in p.bgColorIcons)
        {
            var toggle = icon.gameObject.AddComponent<Toggle>();
            toggle.graphic = Build.Image("Check", icon, 25, 25, 30, 30);
            toggle.group = group;
        }
        Build.Button("BtnPen", tools, 0, 300, () => p.ShowSecondBar(p.penIcons));
        Build.Button("BtnSticker", tools, 0, 150, () => p.ShowSecondBar(p.stickerIcons));
        Build.Button("BtnBg", tools, 0, 0, () => p.ShowSecondBar(p.bgColorIcons));
        Build.Button("BtnClear", tools, 0, -150, p.Clear);
        // Popup made btnClose before the bars; moving it to the last sibling draws it over them,
        // so it is the topmost child under container.
        c.Find("btnClose").SetAsLastSibling();
        return p.gameObject;
    }

    /// <summary>A sprite of the room, with a particle under it when fx.</summary>
    static SpriteRenderer RoomSprite(Transform room, string name, float x, float y, bool fx = false)
    {
        var sr = Build.Sprite(name, room, x, y);
        if (fx)
        {
            P("Particle", sr.transform);
        }
        return sr;
    }

    static ParticleSystem P(string name, Transform parent)
    {
        return Build.Go(name, parent).AddComponent<ParticleSystem>();
    }

    static RectTransform Off(Image img)
    {
        img.gameObject.SetActive(false);
        // Returning the RectTransform lets callers store the hidden object directly.
        return img.rectTransform;
    }

    static CollisionTriggerTool Tool(Image img, Collider2D[] targets, UnityAction<CollisionTriggerTool> hover)
    {
        var t = Build.Add<CollisionTriggerTool>(img);
        t.drager = Build.Add<UGUIDrag>(img);
        t.targets = targets;
        t.onHover.AddListener(hover);
        return t;
    }

    // n icons named prefix+first.., the first `locked` locked (Full_Content), each with an optional child picture.
    static RectTransform Icons(string name, Transform parent, string prefix, int first, int n, int locked, UnityAction<GameObject> click, string child, bool across = false)
    {
        // The bar is sized to its icons: across, n * 100 wide and 120 high; otherwise 120 wide and
        // n * 90 high.
        var bar = Build.Ui(name, parent, 0, 0, across ? n * 100 : 120, across ? 120 : n * 90);
        for (int i = 0; i < n; i++)
        {
            // d centres the row on the bar: for n = 4 it runs -1.5, -0.5, 0.5, 1.5, giving x -150
            // to 150 across or y 135 to -135 down.
            float d = i - (n - 1) / 2f;
            var icon = Build.Image(prefix + (first + i), bar, across ? d * 100 : 0, across ? 0 : -d * 90, 80, 80);
            var t = Build.Add<ToolIconButton>(icon);
            t.iapShopType = IapPopUp.IapShopType.Full_Content;
            t.onClick.AddListener(click);
            if (child != null)
            {
                // The child's tint is derived from i; for i = 1 it is (0.2, 0.7, 0.45).
                Build.Image(child, icon.transform, 0, 0, 60, 60).color = new Color(i * .2f % 1, 1 - i * .3f % 1, i * .45f % 1);
            }
            t.isLocked = i < locked;
            if (t.isLocked)
            {
                // Locked icons get a Lock badge at their lower right, offset (25, -25).
                Build.Image("Lock", icon.transform, 25, -25, 40, 40);
            }
        }
        return bar;
    }
}
