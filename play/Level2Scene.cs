/*
 * Registers the Level2 scene builder with EngineHost. It builds the manager's particles, then the
 * view's ring hierarchy with its decoration sprites and columns of small collider targets. Next
 * come a left-anchored UI with a tool bar, a second bar of icon buttons and a progress bar on the
 * canvas. Tools get their targets from Column, and their hover and drag events go to view methods;
 * icon buttons pass their own GameObject to view change handlers. newRing, both bars and several
 * tools are deactivated once built.
 */
using System;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>The Level2 scene (ring design), as the inspector would hold it.</summary>
public static class Level2Scene
{
    public static void Register()
    {
        EngineHost.RegisterScene("Level2", () =>
        {
            var canvas = Build.Scene();
            var page = Build.Go("RingDesignManager").AddComponent<RingDesignManager>();
            var p = page.transform;
            page.levelfinishParticle = Particle("LevelFinish", p);
            page.quanpingParticle = Particle("Quanping", p);
            page.quanpingsmallParticle = Particle("QuanpingSmall", p);
            page.togetherParticle = Particle("Together", p);
            page.replaceParticle = Particle("Replace", p);

            // The ring, right of the bar; Show slides ringContainer in to x 0.5.
            var view = page.viewController = Build.Go("RingDesignView").AddComponent<RingDesignViewController>();
            view.preloadPaths = new[] { "Level2/ring.png", "Level2/ring2.png", "Level2/stone/stone_2_1.png", "Level2/rings/Ringstyle_0.png" };
            view.ringMat = new Material();
            view.ringMat2 = new Material();
            view.container = Build.Go("Container", view.transform).transform;
            // Build.Go's third argument is x, so the ring container starts 5 units to the right.
            view.ringContainer = Build.Go("RingContainer", view.container, 5).transform;
            view.stone = Build.Sprite("Stone", view.ringContainer, 0, 0, 2, 2);
            view.ringAnim = Build.Go("RingAnim", view.ringContainer).AddComponent<SkeletonAnimation>();
            view.newRing = Build.Go("NewRing", view.ringContainer).transform;
            view.ring = Build.Sprite("Ring", view.newRing, 0, 0);
            view.ringCare = Build.Sprite("RingCare", view.newRing, 0, 1);
            // RingCare keeps its object, but its sprite is cleared, so it draws nothing until one
            // is assigned.
            view.ringCare.sprite = null;
            var r = view.ring.transform;
            view.bigDiamod = Build.Sprite("BigDiamond", r, 0, 1.3f);
            view.leftmediumDiamod = Build.Sprite("LeftMediumDiamond", r, -0.5f, 1.2f);
            view.rightMediumDiamod = Build.Sprite("RightMediumDiamond", r, 0.5f, 1.2f);
            view.leftSmallDiamod = Build.Sprite("LeftSmallDiamond", r, -0.9f, 1f);
            view.rightSmallDiamod = Build.Sprite("RightSmallDiamond", r, 0.9f, 1f);

            // Each tool's targets stand in one column right of the ring's centre, so a drag from
            // the bar meets only the one aimed at, zoomed in or not.
            var dents = Column("Dent", 3, -0.25f, view.newRing);
            var seams = Column("Seam", 4, 0.25f, view.newRing);
            foreach (var s in seams)
            {
                Build.Go("p1", s.transform, -0.2f);
                Build.Go("p2", s.transform, 0.2f);
            }
            var stains = Column("Stain", 4, 0.75f, view.newRing);
            // Each foam sprite sits on its stain, is numbered from 1 and is made fully
            // transparent; Faded returns its 0.5x0.5 collider, and these colliders become Tool6's
            // targets.
            var foams = stains.Select((s, i) => Faded(Build.Sprite("Foam" + (i + 1), s.transform, 0, 0, 0.5f, 0.5f))).ToArray();
            var scratches = Column("Scratch", 4, -0.25f, view.newRing, 1.25f);
            // Holes hang under the ring sprite rather than newRing and start at y 1.25, so the
            // five of them reach down to y -0.75.
            var holes = Column("Hole", 5, 0.25f, r, 1.25f);
            foreach (var h in holes)
            {
                Faded(h.GetComponent<SpriteRenderer>());
            }
            var tip5 = Build.Go("Tip5", view.newRing);
            foreach (var h in holes)
            {
                // Tip5 mirrors each hole with an empty object of the same name and local position;
                // because Tip5 hangs under newRing, the copies line up only while the ring sprite
                // stays at newRing's origin with unit scale.
                Build.Go(h.name, tip5.transform, h.transform.localPosition.x, h.transform.localPosition.y);
            }
            tip5.SetActive(false);
            view.newRing.gameObject.SetActive(false);

            // The UI: bars anchored to the screen's left edge.
            var left = Build.Ui("Left", canvas, -384, 0, 0, 0);
            var ui = page.uiController = left.gameObject.AddComponent<RingDesignUIController>();
            var first = ui.firstBar = Build.Ui("FirstBar", left, -90, 0, 170, 1136);
            Build.Image("Rope", first, 0, 0, 20, 1136).raycastTarget = false;
            var t0 = Tool("Tool0", first, 300, view.OnToolHoverStone, view, view.stone.GetComponent<Collider2D>());
            t0.onDragEnd.AddListener(view.StoneColorout);
            Tool("Tool1", first, 180, view.OnTool1Hover, view, dents);
            Tool("Tool2", first, 60, view.OnTool2Hover, view, seams);
            // Tool3 gets a child Spray object with a ParticleSystem; Build.Ui gives that child a
            // RectTransform.
            Build.Ui("Spray", Tool("Tool3", first, -60, view.OnTool3Hover, view, stains).transform).gameObject.AddComponent<ParticleSystem>();
            Tool("Tool4", first, -180, view.onTool4Hover, view, scratches);
            Tool("Tool5", first, -300, view.onTool5Hover, view, holes).draggingTip = tip5;
            var t6 = Tool("Tool6", first, -60, view.OnTool6Hover, view, foams);
            t6.gameObject.SetActive(false);
            ui.handTip = Build.Ui("HandTip", first);
            Build.Image("Hand", ui.handTip).raycastTarget = false;
            ui.handTip.gameObject.SetActive(false);
            // Beginning a Tool6 drag also hides the hand tip; UnityEvent runs listeners in the
            // order they were added, so this runs after Tool's ZoomOut.
            t6.onDragBegin.AddListener(() => ui.handTip.gameObject.SetActive(false));
            first.gameObject.SetActive(false);

            var second = ui.secondBar = Build.Ui("SecondBar", left, -120, 0, 170, 1136);
            var styles = ui.ringStyleIcons = Build.Ui("RingStyleIcons", second);
            // Icons hands the pressed button's GameObject to the handler; at 58 apart, the 6
            // styles run from y 450 down to 160.
            Icons(styles, "Style_", 6, 0, 450, view.ChangeRingStyle);
            var decora = ui.decoraIcons = Build.Ui("DecoraIcons", second);
            Icons(decora, "Color_", 10, -40, 450, view.ChangeRingColor);
            // The gem sizes share x 40, with Big from 420, Medium from 240 and Small from 60; each
            // run of three spans 116 units, so the groups do not overlap.
            Icons(decora, "Big_", 3, 40, 420, view.ChangeBigDiamod, true);
            Icons(decora, "Medium_", 3, 40, 240, view.ChangeMediumDiamod, true);
            Icons(decora, "Small_", 3, 40, 60, view.ChangeSmallDiamod, true);
            styles.gameObject.SetActive(false);
            decora.gameObject.SetActive(false);
            Build.Button("BtnClose", second, 0, -500, ui.HideSecondBar);
            second.gameObject.SetActive(false);

            ui.proBar = Build.Image("ProBar", canvas, 0, 480, 400, 40).gameObject.AddComponent<ProgressBar>();
            ui.proBar.fill = Build.Image("Fill", ui.proBar.transform, 0, 0, 400, 40);
            ui.proBar.fill.fillAmount = 0.2f;
        });
    }

    static ParticleSystem Particle(string name, Transform parent)
    {
        return Build.Go(name, parent).AddComponent<ParticleSystem>();
    }

    /// <summary>n targets named prefix1.., at x from the ring's centre, from y top down by 0.5.</summary>
    static Collider2D[] Column(string prefix, int n, float x, Transform parent, float top = 0.75f)
    {
        // Targets step down 0.5 from top: the default 0.75 with n = 4 gives 0.75, 0.25, -0.25 and
        // -0.75, and names count from 1.
        return Enumerable.Range(0, n).Select(i => (Collider2D)Build.Sprite(prefix + (i + 1), parent, x, top - 0.5f * i, 0.5f, 0.5f)
            .GetComponent<BoxCollider2D>()).ToArray();
    }

    static Collider2D Faded(SpriteRenderer sr)
    {
        // Alpha 0 hides the sprite while leaving its collider in place for hit tests.
        sr.color = new Color(1, 1, 1, 0);
        return sr.GetComponent<Collider2D>();
    }

    static CollisionTriggerTool Tool(string name, Transform bar, float y, UnityAction<CollisionTriggerTool> onHover,
        RingDesignViewController view, params Collider2D[] targets)
    {
        var img = Build.Image(name, bar, 0, y);
        var tool = img.gameObject.AddComponent<CollisionTriggerTool>();
        tool.drager = img.gameObject.AddComponent<UGUIDrag>();
        tool.targets = targets;
        // Every tool built here zooms the view out when a drag begins and back in when it ends;
        // only the onHover handler differs from tool to tool.
        tool.onHover.AddListener(onHover);
        tool.onDragBegin.AddListener(view.ZoomOut);
        tool.onDragEnd.AddListener(view.ZoomIn);
        return tool;
    }

    /// <summary>n icon buttons named prefix0.., in a column at x from y down; a gem's has an "Icon" picture named like it.</summary>
    static void Icons(Transform bar, string prefix, int n, float x, float y, Action<GameObject> onClick, bool icon = false)
    {
        for (int i = 0; i < n; i++)
        {
            GameObject go = null;
            // go is assigned after Build.Button returns and read inside the click lambda, so each
            // click passes the button's own object.
            go = Build.Button(prefix + i, bar, x, y - 58 * i, () => onClick(go), 54, 54).gameObject;
            if (icon)
            {
                // The icon's sprite is a fresh Blank instance, so renaming it affects only this
                // icon.
                Build.Image("Icon", go.transform, 0, 0, 50, 50).sprite.name = go.name;
            }
        }
    }
}
