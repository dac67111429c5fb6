/*
 * Registers a builder for the "Level6" scene with EngineHost, which builds a page manager, a view
 * with one sprite, a UI layer with top buttons and a tool bar, a hidden story layer and a hidden
 * "NextStory" panel. The builder takes its particles, top buttons, tools and skip button from
 * Level4Scene helpers. It hands the UI, view and story controllers to the manager only at the end,
 * once all three exist.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The Level6 scene (spa), as the inspector would hold it; shares Level4Scene's helpers.</summary>
public static class Level6Scene
{
    public static void Register()
    {
        // The name given here is the one Program.Start passes to EngineHost.LoadScene, so a start
        // argument of "Level6" picks this builder.
        EngineHost.RegisterScene("Level6", () =>
        {
            var canvas = Build.Scene();
            var m = Build.Go("PageManager").AddComponent<SpaPageManager>();
            m.preloadPaths = new[] { "Level6/bella.png" };
            Level4Scene.Particles(m);

            var view = Build.Go("SpaView").AddComponent<SpaPageViewController>();
            view.bella = Build.Sprite("Bella", view.transform, -1.2f, 0);

            var ui = Build.Add<SpaPageUIController>(Build.Ui("UI", canvas, 0, 0, 768, 1136));
            // Which field gets which button depends only on the order TopButtons returns them in:
            // index 0 to home, 1 to store, 2 to moregame, 3 to progress.
            var top = Level4Scene.TopButtons(ui.transform);
            ui.btnHome = top[0];
            ui.btnStore = top[1];
            ui.btnMoregame = top[2];
            ui.btnProgress = top[3];
            ui.firstBar = Build.Ui("firstBar", ui.transform, -90, 0, 120, 600);
            // The tools are parented under firstBar and also get the sprite's transform and the
            // view's OnHoverSpot callback; the five names are passed through as given.
            view.tools = Level4Scene.Tools(ui.firstBar, view.bella.transform, view.OnHoverSpot, "soap", "towel", "cream", "comb", "lotion");

            var story = Build.Add<SpaPageStoryController>(Build.Ui("Story", canvas, 0, 0, 768, 1136));
            story.preloadPaths = new[] { "Level6/LV6.png" };
            story.storyMat = new Material { name = "lv6Story", mainTexture = new Texture2D(64, 64) };
            story.anim = Build.Go("anim", story.transform).AddComponent<SkeletonAnimation>();
            story.talkUIController = FrameworkPrefabs.Talk(story.transform);
            story.bgm = new AudioClip { name = "lv6/story" };
            story.btnSkip = Level4Scene.SkipButton(story.transform, story.OnClickSkip);
            // The story layer is fully built and then deactivated, so it starts hidden and Unity
            // runs no Start on it until something activates it.
            story.gameObject.SetActive(false);

            m.nextStory = Build.Ui("NextStory", canvas, 0, 0, 768, 1136);
            // The background spans the whole 768×1136 panel but is fully transparent.
            Build.Image("Bg", m.nextStory, 0, 0, 768, 1136).color = Color.clear;
            Build.Text("Text", m.nextStory, 0, 0, 600, 400);
            m.nextStory.gameObject.SetActive(false);
            m.uiController = ui;
            m.viewController = view;
            m.storyController = story;
        });
    }
}
