/*
 * Registers a builder for the "MapPage" scene: a map view with a background, four node-status
 * sprites, one node per fixed position and a sign, all under one container. UI buttons sit at
 * offsets from two anchor objects on the canvas. A SpriteLayerInputManager and a page manager are
 * also created, and the manager gets the UI and view controllers, a particle system and three
 * preload paths.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>The MapPage scene, as the inspector would hold it.</summary>
public static class MapPageScene
{
    /// <summary>
    /// One world position per map node, so the array length sets how many nodes are built; x
    /// alternates between -1.5 and 1.5 while y rises from -4 to 4.
    /// </summary>
    static readonly Vector2[] m_Nodes = { new Vector2(-1.5f, -4f), new Vector2(1.5f, -3f), new Vector2(-1.5f, -1f),
        new Vector2(1.5f, 0.8f), new Vector2(-1.5f, 2.5f), new Vector2(1.5f, 4f) };

    /// <summary>
    /// Makes a sprite covering a whole blank 64×64 texture with its pivot at the centre; the given
    /// name is put on the texture.
    /// </summary>
    static Sprite Named(string name)
    {
        return Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), Vector2.one * 0.5f);
    }

    public static void Register()
    {
        EngineHost.RegisterScene("MapPage", () =>
        {
            var canvas = Build.Scene();
            var view = Build.Go("MapPageView").AddComponent<MapPageViewController>();
            view.container = Build.Go("container", view.transform).transform;
            view.bg = Build.Sprite("bg", view.container, 0, 0);
            view.animsContainer = Build.Go("animsContainer", view.container).transform;
            view.animMat = new Material { name = "animMat", mainTexture = new Texture2D(64, 64) { name = "animMat_asset" } };
            view.mapStatusGray = Named("map_gray");
            view.mapStatusUnlocked = Named("map_unlocked");
            view.mapStatusCurrent = Named("map_current");
            view.mapStatusClick = Named("map_click");
            view.roadLvs = Build.Go("roadLvs", view.container).transform;
            // Node names are "L" plus the index plus one, so index 0 becomes "L1" at (-1.5, -4)
            // and index 5 becomes "L6" at (1.5, 4).
            for (int i = 0; i < m_Nodes.Length; i++)
            {
                // A node: locked look, collider off until unlocked, a child where the particle plays.
                var node = Build.Sprite("L" + (i + 1), view.roadLvs, m_Nodes[i].x, m_Nodes[i].y, 2, 2);
                node.sprite = view.mapStatusGray;
                // With its collider disabled, the node is left out of the "sprite" lines that
                // Program's show command lists.
                node.GetComponent<BoxCollider2D>().enabled = false;
                Build.Go("effect", node.transform, 0, 0.5f);
            }
            view.sign = Build.Sprite("sign", view.container, 0, 0).transform;

            // Stand-ins for the anchors: the top edge and the right edge of the screen.
            var top = Build.Ui("top", canvas, 0, 568, 0, 0);
            // top sits 568 above the canvas centre (half of 1136) and right sits 384 to the right
            // of it (half of 768).
            var right = Build.Ui("right", canvas, 384, 0, 0, 0);
            var ui = Build.Go("MapUI").AddComponent<MapUIController>();
            ui.btnHome = Build.Image("btnHome", top, -324, 100).rectTransform;
            ui.btnMoregame = Build.Image("btnMoregame", top, -324, 100).rectTransform;
            ui.btnSound = Build.Add<Toggle>(Build.Image("btnSound", top, 324, 100));
            // Unlike the other buttons, the store button has an explicit 120×120 size and gets a
            // RawImage, so it shows a texture rather than a sprite.
            ui.btnStore = Build.Ui("btnStore", right, 100, 200, 120, 120);
            ui.btnStore.gameObject.AddComponent<RawImage>();

            Build.Go("SpriteLayerInputManager").AddComponent<SpriteLayerInputManager>();
            var page = Build.Go("MapPageManager").AddComponent<MapPageManager>();
            page.uiController = ui;
            page.viewController = view;
            page.togetherParticle = Build.Go("togetherParticle").AddComponent<ParticleSystem>();
            page.preloadPaths = new[] { "HomePage/store.png", "MapPage/Map_tex.png", "MapPage/bj.jpg" };
        });
    }
}
