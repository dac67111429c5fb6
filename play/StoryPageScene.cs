/*
 * Registers a builder for the "StoryPage" scene: a manager with a gameView holding three Spine
 * pages, an info text, a hidden top RawImage and a hidden skip button wired to the manager's
 * OnClickSkip. Page builds each Spine page and returns its material through an out parameter
 * straight into the manager's fields.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The StoryPage scene, as the inspector would hold it.</summary>
public static class StoryPageScene
{
    public static void Register()
    {
        EngineHost.RegisterScene("StoryPage", () =>
        {
            var canvas = Build.Scene();
            var page = Build.Go("StoryPageManager").AddComponent<StoryPageManager>();
            page.gameView = Build.Go("gameView").transform;
            page.page1 = Page(page.gameView, 1, out page.page1Mat);
            page.page2 = Page(page.gameView, 2, out page.page2Mat);
            page.page3 = Page(page.gameView, 3, out page.page3Mat);
            page.txtInfo = Build.Text("txtInfo", canvas, 0, 0, 600, 80);
            page.txtTop = Build.Ui("txtTop", canvas, 0, 400, 600, 150).gameObject.AddComponent<RawImage>();
            // With raycastTarget off the top image catches no clicks and stays out of the show
            // listing.
            page.txtTop.raycastTarget = false;
            page.txtTop.gameObject.SetActive(false);
            var skip = Build.Button("btnSkip", canvas, 280, -480, page.OnClickSkip, 160, 100);
            // The manager keeps the button's Image rather than the button itself, and the button
            // starts hidden.
            page.btnSkip = skip.GetComponent<Image>();
            skip.gameObject.SetActive(false);
        });
    }

    /// <summary>A page: a Spine object at zero scale, its material holding the asset's own texture.</summary>
    static SkeletonAnimation Page(Transform gameView, int n, out Material mat)
    {
        // Names follow n, so page 2 gets "page2Mat" holding texture "page2_asset".
        mat = new Material { name = "page" + n + "Mat", mainTexture = new Texture2D(64, 64) { name = "page" + n + "_asset" } };
        var anim = Build.Go("page" + n, gameView).AddComponent<SkeletonAnimation>();
        // At zero scale the page is invisible until something scales it up.
        anim.transform.localScale = Vector3.zero;
        return anim;
    }
}
