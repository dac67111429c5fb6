/*
 * Registers the Level1 scene builder and three popup prefabs with EngineHost. The scene builder
 * creates the character under the view controller with its collider targets, then the UI's left
 * bar of drag tools and popup buttons. It wires the tools' hover and drag events to view and UI
 * handlers, so drags zoom the view and hovers reach it. The popup builders start from
 * FrameworkPrefabs.Popup and add buttons that call the popup controller; Target, Tool and Btn are
 * the shared small builders.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>The Level1 scene (freshen up) and its popups, as the inspector would hold them.</summary>
public static class Level1Scene
{
    public static void Register()
    {
        EngineHost.RegisterScene("Level1", () =>
        {
            var canvas = Build.Scene();
            var m = Build.Go("PageManager").AddComponent<FreshenupPageManager>();
            // Level4Scene.Particles puts the five particle systems on children of the manager and
            // assigns them to its GamePageManager fields.
            Level4Scene.Particles(m);

            // Zac; the head and shoe targets are big enough that a drag aimed at them before the zoom lands after it.
            var view = m.viewController = Build.Go("FreshenupView").AddComponent<FreshenupViewController>();
            view.container = Build.Go("Container", view.transform).transform;
            var zac = view.zac = Build.Go("Zac", view.container).transform;
            Build.Add<Animator>(zac);
            // Three hair sprites share one position; only Hair0 stays active after the next two
            // lines.
            view.hairs = Enumerable.Range(0, 3).Select(i => Build.Sprite("Hair" + i, zac, 0.5f, 3.4f).transform).ToArray();
            view.hairs[1].gameObject.SetActive(false);
            view.hairs[2].gameObject.SetActive(false);
            var head = Target("Head", zac, 0.5f, 3.4f, 2);
            var odor1 = Target("Odor1", zac, -0.6f, 1.2f, 1);
            var odor2 = Target("Odor2", zac, 1.4f, 1.2f, 1);
            var armpit = Target("Armpit", zac, 0.4f, 0.6f, 1.5f);
            // The shoe-dirt target also carries a RenderTexturePainter, which the brush tool below
            // receives as its painterCanvas.
            var dirt = Build.Add<RenderTexturePainter>(Target("ShoeDirt", zac, 0.9f, -3f, 2));
            view.kailingSlot = Build.Go("KailingSlot", zac, 0.4f, 1.9f).transform;
            view.ties = Build.Go("Ties", zac, 0.4f, 1.9f).AddComponent<Bone2D.Slot>();
            foreach (var t in new[] { "B0", "P0", "PP0", "Y0" })
            {
                Build.Sprite(t, view.ties.transform, 0, 0).gameObject.SetActive(false);
            }

            // The UI: top buttons hang from the top edge, btnProgress from the right, firstBar from the left.
            var ui = m.uiController = Build.Add<FreshenupUIController>(Build.Ui("UI", canvas, 0, 0, 768, 1136));
            var top = Build.Ui("Top", ui.transform, 0, 568, 0, 0);
            ui.btnHome = Build.Ui("btnHome", top, -300, 100, 90, 90);
            ui.btnStore = Build.Ui("btnStore", top, -180, 100, 90, 90);
            ui.btnMoregame = Build.Ui("btnMoregame", top, -300, 100, 90, 90);
            var right = Build.Ui("Right", ui.transform, 384, 0, 0, 0);
            // The lambda reads ui.btnProgress when clicked, by which time the assignment on this
            // line has completed, so it passes the button itself.
            ui.btnProgress = (RectTransform)Build.Button("btnProgress", right, 100, 450, () => ui.ShowChecklistPopup(ui.btnProgress), 90, 90).transform;
            var bar = ui.firstBar = Build.Ui("firstBar", Build.Ui("Left", ui.transform, -384, 0, 0, 0), -90, 0, 170, 1136);
            // Children 0..7 as ShowUI and DeodorantComplete index them.
            Build.Image("Rope", bar, 0, 0, 20, 1136).raycastTarget = false;
            // Creation order fixes the child indices: Rope 0, Drier 1, Brush 2, the three buttons
            // 3 to 5, Perfume 6, Spray 7; inserting a child earlier shifts every later index.
            var drier = Tool<CollisionTriggerTool>("Drier", bar, 375, head);
            drier.onHover.AddListener(view.OnHoverHair);
            drier.onDragBegin.AddListener(view.ZoomOutHead);
            drier.onDragEnd.AddListener(view.ZoomIn);
            view.drierTool = drier.drager;
            var brush = Tool<ScribbleCleanTool>("Brush", bar, 225, dirt.GetComponent<Collider2D>());
            brush.painterCanvas = new[] { dirt };
            brush.onComplete.AddListener(view.ShoeComplete);
            brush.onDragBegin.AddListener(view.ZoomOutFoot);
            brush.onDragEnd.AddListener(view.ZoomIn);
            view.shoeTool = brush.drager;
            Btn("btnDeodorant", bar, 75, ui.ShowDeodorantPopup);
            Btn("btnTie", bar, -75, ui.ShowTiePopup);
            Btn("btnRose", bar, -225, ui.ShowRosePopup);
            // The paid perfume: a Full_Level tool, locked until bought.
            var perfume = Tool<CollisionTriggerTool>("Perfume", bar, -375, armpit);
            perfume.onHover.AddListener(view.OnDeodorantHoverZac);
            // A separate BaseTool on the same object holds the lock flag; the Lock child takes no
            // raycasts, so presses still reach the tool's own image.
            Build.Add<BaseTool>(perfume).isLocked = true;
            Build.Image("Lock", perfume.transform, 0, 0, 40, 40).raycastTarget = false;
            // Spray has two targets, one per odor collider, shares btnDeodorant's y of 75 and
            // starts inactive.
            var spray = Tool<CollisionTriggerTool>("Spray", bar, 75, odor1, odor2);
            spray.onHover.AddListener(view.OnHoverOdor);
            spray.onDragBegin.AddListener(ui.HideHandTip);
            view.deoTool = spray.drager;
            spray.gameObject.SetActive(false);
            ui.handTip = Build.Ui("HandTip", ui.transform);
            Build.Image("Hand", ui.handTip).raycastTarget = false;
            ui.handTip.gameObject.SetActive(false);
        });

        EngineHost.RegisterPrefab("FreshenupRosePopup", () =>
        {
            var p = FrameworkPrefabs.Popup<FreshenupRosePopupController>("FreshenupRosePopup");
            Build.Button("Rose", p.container, 0, 0, p.OnClickRose, 200, 200);
            return p.gameObject;
        });
        EngineHost.RegisterPrefab("DeodorantPopup", () =>
        {
            var p = FrameworkPrefabs.Popup<FreshenDeodorantPopController>("DeodorantPopup");
            Build.Button("Deodorant", p.container, 0, 0, p.OnClickDeodorant, 200, 200);
            return p.gameObject;
        });
        EngineHost.RegisterPrefab("TiePopUp", () =>
        {
            var p = FrameworkPrefabs.Popup<FreshTiePopupController>("TiePopUp");
            var ties = new[] { "B0", "P0", "PP0", "Y0" };
            for (int i = 0; i < 4; i++)
            {
                var t = ties[i];
                // t is copied inside the loop so each closure keeps its own tie name rather than
                // the shared i; buttons sit 140 apart, from x -210 to 210.
                Build.Button(t, p.container, -210 + 140 * i, 0, () => p.OnSelectTie(t), 120, 200);
            }
            return p.gameObject;
        });
    }

    /// <summary>A sprite with a size x size collider, a tool's target.</summary>
    static Collider2D Target(string name, Transform parent, float x, float y, float size)
    {
        // Build.Sprite adds a BoxCollider2D only for a positive size, so with a size of 0 or less
        // GetComponent finds no collider.
        return Build.Sprite(name, parent, x, y, size, size).GetComponent<Collider2D>();
    }

    /// <summary>A drag tool of the bar: picture, UGUIDrag and T (its targets set).</summary>
    static T Tool<T>(string name, Transform bar, float y, params Collider2D[] targets) where T : CollisionTriggerTool
    {
        var img = Build.Image(name, bar, 0, y, 90, 90);
        var tool = Build.Add<T>(img);
        tool.drager = Build.Add<UGUIDrag>(img);
        tool.targets = targets;
        return tool;
    }

    /// <summary>A bar button that opens its popup from itself.</summary>
    static void Btn(string name, Transform bar, float y, Action<Transform> open)
    {
        Transform btn = null;
        // btn is declared first and assigned after Build.Button returns; the click lambda reads
        // the variable at click time, so it hands over the button's transform rather than null.
        btn = Build.Button(name, bar, 0, y, () => open(btn), 90, 90).transform;
    }
}
