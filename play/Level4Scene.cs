/*
 * Registers the Level4 scene builder with EngineHost and exposes internal helpers that other scene
 * builders call. The builder makes the manager with its preload paths and particles, then a view
 * with the car sprite and five drag tools whose targets sit under the car. It adds a UI with top
 * buttons and two bars, a story controller with an animation, speech bubbles and a skip button,
 * and a full-screen mask. Last it links the UI, view and story into the manager; the view object
 * is left inactive.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>The Level4 scene (car repair), as the inspector would hold it; its helpers serve Level6 too.</summary>
public static class Level4Scene
{
    public static void Register()
    {
        EngineHost.RegisterScene("Level4", () =>
        {
            var canvas = Build.Scene();
            var m = Build.Go("PageManager").AddComponent<CarRepairManager>();
            m.preloadPaths = new[] { "Level4/lv4.png", "Level4/lv42.png" };
            Particles(m);

            var view = Build.Go("RepairView").AddComponent<CarRepairViewController>();
            view.preloadPaths = new[] { "Level4/car.png" };
            view.car = Build.Sprite("Car", view.transform, -1.2f, 0);

            var ui = Build.Add<CarRepairUIController>(Build.Ui("UI", canvas, 0, 0, 768, 1136));
            var top = TopButtons(ui.transform);
            ui.btnHome = top[0];
            ui.btnStore = top[1];
            ui.btnMoregame = top[2];
            ui.btnProgress = top[3];
            ui.firstBar = Build.Ui("firstBar", ui.transform, -90, 0, 120, 600);
            // Both bars share a position and size; only creation order draws secondBar above
            // firstBar.
            ui.secondBar = Build.Ui("secondBar", ui.transform, -90, 0, 120, 600);
            view.tools = Tools(ui.firstBar, view.car.transform, view.OnHoverSpot, "hammer", "wrench", "sponge", "brush", "polish");
            ui.repairColorIcons = Build.Ui("RepairColorIcons", ui.secondBar, 0, 50, 120, 400);
            var colors = new[] { new Color(1, 0, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(1, 0, 1) };
            for (int i = 0; i < colors.Length; i++)
            {
                var icon = Build.Image("Color_" + (i + 1), ui.repairColorIcons, 0, 150 - i * 100, 90, 90);
                icon.color = colors[i];
                var b = Build.Add<ToolIconButton>(icon);
                b.iapShopType = IapPopUp.IapShopType.Full_Content;
                b.onClick.AddListener(view.ChangeCarColor);
                // Only the fourth colour, index 3, is locked and gets the Lock overlay; all four
                // icons use the Full_Content shop type.
                b.isLocked = i == 3;
                if (b.isLocked)
                {
                    Build.Image("Lock", icon.transform, 0, 0, 40, 40).raycastTarget = false;
                }
            }
            Build.Button("btnDone", ui.secondBar, 0, -250, ui.HideSecondBar, 90, 90);
            view.gameObject.SetActive(false);

            var story = Build.Add<CarRepairStoryController>(Build.Ui("Story", canvas, 0, 0, 768, 1136));
            story.carAnim = Build.Go("carAnim", story.transform).AddComponent<SkeletonAnimation>();
            story.animMat1 = new Material { name = "lv4Anim1", mainTexture = new Texture2D(64, 64) };
            story.animMat2 = new Material { name = "lv4Anim2", mainTexture = new Texture2D(64, 64) };
            story.talkUIController = FrameworkPrefabs.Talk(story.transform);
            story.btnSkip = SkipButton(story.transform, story.OnClickSkip);

            m.mask = Build.Image("Mask", canvas, 0, 0, 768, 1136);
            m.mask.gameObject.SetActive(false);
            m.uiController = ui;
            m.viewController = view;
            m.storyController = story;
        });
    }

    internal static void Particles(GamePageManager m)
    {
        // Level1 calls this too with its FreshenupPageManager, so any GamePageManager subtype can
        // be passed.
        m.levelfinishParticle = Build.Go("levelfinishParticle", m.transform).AddComponent<ParticleSystem>();
        m.quanpingParticle = Build.Go("quanpingParticle", m.transform).AddComponent<ParticleSystem>();
        m.quanpingsmallParticle = Build.Go("quanpingsmallParticle", m.transform).AddComponent<ParticleSystem>();
        m.togetherParticle = Build.Go("togetherParticle", m.transform).AddComponent<ParticleSystem>();
        m.replaceParticle = Build.Go("replaceParticle", m.transform).AddComponent<ParticleSystem>();
    }

    /// <summary>The top buttons home, store, more games and progress (no handlers in the code: plain rects).</summary>
    internal static RectTransform[] TopButtons(Transform ui)
    {
        var names = new[] { "btnHome", "btnStore", "btnMoregame", "btnProgress" };
        var top = new RectTransform[4];
        for (int i = 0; i < 4; i++)
        {
            // The buttons run left to right, 200 apart, at y 500: i = 0 gives x -300 and i = 3
            // gives 300.
            top[i] = Build.Ui(names[i], ui, -300 + i * 200, 500, 90, 90);
        }
        return top;
    }

    /// <summary>Five free tools in bar (children 1-5, after "Bg"), each with one spot (its name + "Spot") under spots, hover wired.</summary>
    internal static CollisionTriggerTool[] Tools(RectTransform bar, Transform spots, UnityAction<CollisionTriggerTool> onHover, params string[] names)
    {
        // Adding any child before Bg or between the tools would shift the tools' child indices.
        Build.Ui("Bg", bar, 0, 0, 120, 600);
        var tools = new CollisionTriggerTool[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            // With Level4's five names, the tools stand 100 apart, from y 200 down to -200.
            var img = Build.Image(names[i], bar, 0, 200 - i * 100, 90, 90);
            tools[i] = Build.Add<CollisionTriggerTool>(img);
            tools[i].drager = Build.Add<UGUIDrag>(img);
            // Each spot goes under spots at x -1, one world unit lower per tool (2, 1, 0, -1, -2),
            // with a 0.8 collider; that spot is the tool's only target.
            tools[i].targets = new Collider2D[] { Build.Sprite(names[i] + "Spot", spots, -1, 2 - i, 0.8f, 0.8f).GetComponent<Collider2D>() };
            tools[i].onHover.AddListener(onHover);
        }
        return tools;
    }

    /// <summary>The story's skip button, at scale 0 until the story shows it.</summary>
    internal static Transform SkipButton(Transform parent, UnityAction onClick)
    {
        var skip = Build.Button("btnSkip", parent, 300, 500, onClick, 120, 80).transform;
        // Scale zero hides the button while its object stays active; whatever shows it must
        // restore the scale.
        skip.localScale = Vector3.zero;
        return skip;
    }
}
