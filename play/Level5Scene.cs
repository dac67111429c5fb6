using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>The Level5 (party decoration) scene and its DecoraLightPopup and FloorPaintPopup, as the inspector would hold them.</summary>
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
        var room = Build.Go("Room");
        var view = room.AddComponent<PartyDecoaViewController>();
        view.bg = Build.Sprite("Bg", room.transform, 0, 0);
        view.bgColorSprite = Sprite("BgColor", room.transform, 0, -3);
        view.bgPaintSprite = Build.Sprite("BgPaint", room.transform, 0, -3);
        view.bgUp = Build.Sprite("BgUp", room.transform, 0, 2);
        var floor = Build.Go("Floor", room.transform, 0.5f, -3).AddComponent<BoxCollider2D>();
        floor.size = new Vector2(5, 2);
        for (int i = 0; i < 4; i++) Build.Go("P" + i, floor.transform, i < 2 ? -2 : 2, i % 3 == 0 ? 0.7f : -0.7f);
        view.rubbish1 = Build.Sprite("Rubbish_1", room.transform, 0.5f, -1.5f, 1.2f, 1);
        view.rubbish2 = Build.Sprite("Rubbish_2", room.transform, 2.2f, -3.2f, 1.2f, 1);
        view.rubbish3 = Build.Sprite("Rubbish_3", room.transform, -0.8f, -3.8f, 1.2f, 1);
        view.flower1 = Sprite("Flower1", room.transform, -2, 1.4f);
        view.flower2 = Sprite("Flower2", room.transform, 2.5f, 1.4f);
        var lights = Build.Go("Lights", room.transform, 0, 4).transform;
        Particle("Sparkle", lights);
        view.lightLAnim = Build.Go("LightLAnim", lights, -2, 0).AddComponent<Animator>();
        view.lightRAnim = Build.Go("LightRAnim", lights, 2, 0).AddComponent<Animator>();
        view.lightLAnim.enabled = view.lightRAnim.enabled = false;
        view.lightL = Build.Sprite("LightL", view.lightLAnim.transform, 0, 0);
        view.lightR = Build.Sprite("LightR", view.lightRAnim.transform, 0, 0);
        view.decoraLight1 = Sprite("DecoraLight1", room.transform, -1.5f, 3);
        view.decoraLight2 = Build.Sprite("DecoraLight2", room.transform, 1.5f, 3);
        view.anim = Build.Go("Anim", room.transform, 0, -1).AddComponent<Spine.Unity.SkeletonAnimation>();

        var uiRoot = Build.Ui("UI", canvas, 0, 0, 768, 1136);
        var ui = Build.Add<PartyDecoaUIController>(uiRoot);
        var left = Build.Ui("Left", uiRoot, -384);
        var top = Build.Ui("Top", uiRoot, 0, 568);
        ui.btnHome = Build.Image("btnHome", top, -300, 60).rectTransform;
        ui.btnStore = Build.Image("btnStore", top, -180, 60).rectTransform;
        ui.btnMoregame = Build.Image("btnMoregame", top, -300, 60).rectTransform;
        Button progress = null;
        progress = Build.Button("btnProgress", Build.Ui("Right", uiRoot, 384), 88, 508, () => ui.ShowChecklistPopup(progress.transform));
        ui.btnProgress = (RectTransform)progress.transform;
        var bar = ui.firstBar = Build.Ui("FirstBar", left, -90, 0, 140, 1000);
        Build.Image("Rope", bar, 0, 0, 20, 1000).raycastTarget = false;
        var tool1 = Tool(Build.Image("Tool1", bar, 0, 340, 120, 120), new Collider2D[] { view.rubbish1.GetComponent<Collider2D>(), view.rubbish2.GetComponent<Collider2D>(), view.rubbish3.GetComponent<Collider2D>() }, view.OnTool1HoverRubbish);
        Particle("Particle", tool1.transform);
        Build.Button("BtnFlower", bar, 0, 170, () => ui.ShowSecondBar(ui.flowerIcons), 120, 120);
        Button deco = null;
        deco = Build.Button("BtnDecoraLight", bar, 0, 0, () => ui.ShowDecoraLightPopup(deco.transform), 120, 120);
        Tool(Build.Image("Tool4", bar, 0, -170, 120, 120), new Collider2D[] { floor }, view.OnTool4Hover);
        Build.Button("BtnLightColor", bar, 0, -340, () => ui.ShowSecondBar(ui.lightColorIcons), 120, 120);
        ui.secondBar = Build.Image("SecondBar", left, -120, 0, 150, 1136).rectTransform;
        Build.Ui("Content", Build.Ui("Viewport", Build.Ui("ScrollBar", ui.secondBar)));
        Build.Button("BtnBack", ui.secondBar, 0, -515, () => ui.HideSecondBar(), 80, 80);
        ui.flowerIcons = Icons("FlowerIcons", uiRoot, "Flower_", 1, 9, 2, view.ChangeFlower, null, false);
        ui.lightColorIcons = Icons("LightColorIcons", uiRoot, "Color_", 1, 10, 0, view.ChangeLightColor, null, false);

        view.talkController = FrameworkPrefabs.Talk(canvas);
        view.btnSkip = Build.Button("btnSkip", canvas, -300, -480, view.OnClickSkip, 140, 90).transform;
        view.btnSkip.localScale = Vector3.zero;

        var go = Build.Go("PartyDecoaManager");
        go.AddComponent<SpriteLayerInputManager>();
        var m = go.AddComponent<PartyDecoaManager>();
        m.preloadPaths = new[] { "Level5/bg.jpg", "Level5/BgUp.png", "Level5/Rubbish_1.png", "Level5/Rubbish_2.png", "Level5/Rubbish_3.png", "Level5/LV5_Anim.png" };
        m.uiController = ui;
        m.viewController = view;
        m.lv5AnimMat = new Material();
        m.levelfinishParticle = Particle("LevelFinish", go.transform);
        m.quanpingParticle = Particle("Quanping", go.transform);
        m.quanpingsmallParticle = Particle("QuanpingSmall", go.transform);
        m.togetherParticle = Particle("Together", go.transform);
        m.replaceParticle = Particle("Replace", go.transform);
    }

    static GameObject DecoraLight()
    {
        var p = FrameworkPrefabs.Popup<DecoraLightPopupController>("DecoraLightPopup", 700, 1000);
        p.preloadPaths = new[] { "Level5/decoalight/select/1.png", "Level5/decoalight/select/2.png", "Level5/decoalight/select/3.png", "Level5/decoalight/select/4.png" };
        p.styles = Icons("Styles", p.container, "Style", 1, 4, 1, g => p.OnSelectSytle(g.name.Substring(5)), null, true);
        p.bgKuang = Build.Image("BgKuang", p.container, 0, 137, 400, 400).transform;
        p.bgKuang.gameObject.SetActive(false);
        for (int s = 1; s <= 4; s++)
        {
            var select = Build.Ui("Select" + s, p.container);
            Build.Image("Bottom", select, 0, 137, 300, 300);
            Build.Image("Top", select, 0, 137, 300, 300).gameObject.SetActive(false);
            var slots = Build.Ui("BottomPart", select, 0, 137);
            var parts = Build.Ui("Parts", select, 0, -300);
            for (int i = 1; i <= (s == 1 ? 4 : 5); i++)
            {
                // Every slot covers the lamp's centre; the pieces fly apart to the same layout in the tray below.
                var slot = Build.Ui("Part" + i, slots, i < 5 ? (i % 2 * 2 - 1) * 60 : 0, i < 5 ? (i < 3 ? 60 : -60) : 0).gameObject.AddComponent<BoxCollider2D>();
                slot.size = new Vector2(160, 160);
                var part = Build.Image("Part" + i, parts, 0, 0, 80, 80);
                part.transform.localEulerAngles = new Vector3(0, 0, 40 * i);
                Tool(part, new Collider2D[] { slot }, p.OnPartHover);
            }
            select.gameObject.SetActive(false);
        }
        p.handTip = Build.Image("HandTip", p.container, 40, -300, 80, 80).rectTransform;
        p.handTip.GetComponent<Image>().raycastTarget = false;
        p.handTip.gameObject.SetActive(false);
        return p.gameObject;
    }

    static GameObject FloorPaint()
    {
        var p = FrameworkPrefabs.Popup<FloorPaintPopupController>("FloorPaintPopup", 768, 1136);
        var c = p.container;
        // The paint area (x -244..384, y -408..468) takes no UI raycast, so sticker presses reach SpriteLayerInputManager.
        p.GetComponent<Image>().raycastTarget = c.GetComponent<Image>().raycastTarget = false;
        p.bg = Build.Image("Bg", c, 70, 30, 628, 876);
        p.bg.raycastTarget = false;
        p.paintCanvas = Build.Add<RenderTexturePainter>(Build.Ui("PaintCanvas", c, 70, 30, 628, 876));
        p.paintCanvas.canvasMat = new Material();
        p.stickerContainer = Build.Ui("StickerContainer", c, -244, -408, 628, 876);
        p.rect = Build.Ui("Rect", c, 70, 30);
        Build.Ui("TopLeft", p.rect, -314, 438);
        Build.Ui("BottomRight", p.rect, 314, -438);
        p.screenShotCamera = Build.Go("ScreenShotCamera", c).AddComponent<Camera>();
        p.screenShotCamera.gameObject.SetActive(false);
        p.maskMat = new Material();
        Build.Image("TopBar", c, 0, 518, 768, 100);
        var tools = Build.Image("LeftBar", c, -314, 0, 140, 1136).transform;
        p.secondContent = Build.Ui("Content", Build.Image("SecondBar", c, 70, -488, 628, 160).transform, 0, 0, 600, 120);
        p.penIcons = Icons("PenIcons", c, "Item_", 0, 6, 0, p.ChangePenColor, "Color", true);
        p.stickerIcons = Icons("StickerIcons", c, "Sticker_", 1, 6, 2, p.AddSticker, "Icon", true);
        p.bgColorIcons = Icons("BgColorIcons", c, "Bg_", 1, 5, 0, p.ChangeBgColor, "Color", true);
        foreach (Transform icon in p.bgColorIcons)
        {
            icon.gameObject.AddComponent<Toggle>().graphic = Build.Image("Check", icon, 25, 25, 30, 30);
        }
        Build.Button("BtnPen", tools, 0, 300, () => p.ShowSecondBar(p.penIcons));
        Build.Button("BtnSticker", tools, 0, 150, () => p.ShowSecondBar(p.stickerIcons));
        Build.Button("BtnBg", tools, 0, 0, () => p.ShowSecondBar(p.bgColorIcons));
        Build.Button("BtnClear", tools, 0, -150, p.Clear);
        c.Find("btnClose").SetAsLastSibling();
        return p.gameObject;
    }

    /// <summary>A sprite with a particle child.</summary>
    static SpriteRenderer Sprite(string name, Transform parent, float x, float y)
    {
        var sr = Build.Sprite(name, parent, x, y);
        Particle("Particle", sr.transform);
        return sr;
    }

    static ParticleSystem Particle(string name, Transform parent)
    {
        return Build.Go(name, parent).AddComponent<ParticleSystem>();
    }

    /// <summary>A drag tool on img that raises hover over its targets.</summary>
    static CollisionTriggerTool Tool(Image img, Collider2D[] targets, UnityAction<CollisionTriggerTool> hover)
    {
        var t = Build.Add<CollisionTriggerTool>(img);
        t.drager = Build.Add<UGUIDrag>(img);
        t.targets = targets;
        t.onHover.AddListener(hover);
        return t;
    }

    /// <summary>A bar of n icons (first..), the last `locked` of them locked Full_Content, each with an optional child picture.</summary>
    static RectTransform Icons(string name, Transform parent, string prefix, int first, int n, int locked, UnityAction<GameObject> click, string child, bool across)
    {
        var bar = Build.Ui(name, parent, 0, 0, across ? n * 100 : 120, across ? 120 : n * 90);
        for (int i = 0; i < n; i++)
        {
            float d = i - (n - 1) / 2f;
            var icon = Build.Image(prefix + (first + i), bar, across ? d * 100 : 0, across ? 0 : -d * 90, 80, 80);
            var t = Build.Add<ToolIconButton>(icon);
            t.iapShopType = IapPopUp.IapShopType.Full_Content;
            t.onClick.AddListener(click);
            if (child != null) Build.Image(child, icon.transform, 0, 0, 60, 60).color = new Color(i * .2f % 1, 1 - i * .3f % 1, i * .45f % 1);
            if (i >= n - locked)
            {
                t.isLocked = true;
                Build.Image("Lock", icon.transform, 25, -25, 40, 40);
            }
        }
        return bar;
    }
}
