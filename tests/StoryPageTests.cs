using UnityEngine;
using Xunit;

public class StoryPageTests
{
    [Fact]
    public void StoryPlaysThroughToTheMap()
    {
        Host.Start("StoryPage");
        var page = Object.FindObjectOfType<StoryPageManager>();
        var mat = page.page1Mat;
        var asset = mat.mainTexture;
        Assert.Contains("scene=MapPage", Host.Run("wait 60"));
        Assert.Same(asset, mat.mainTexture);
    }

    [Fact]
    public void SkipMovesOnOncePerPageAndReachesTheMap()
    {
        Host.Start("StoryPage");
        var page = Object.FindObjectOfType<StoryPageManager>();
        Host.Run("wait 10", "click btnSkip", "wait 0.8");
        // Page 2 has started and its skip is not shown yet: page 1's skip tweens are gone.
        Assert.Equal(Vector3.zero, page.btnSkip.transform.localScale);
        Host.Run("wait 1.2");
        var tex = page.page2Mat.mainTexture;
        Assert.Null(Program.Find("page1"));
        Assert.Equal("animation", page.page2.AnimationName);
        // Past the time page 1 would have moved on by itself: page 2 is not started again.
        Host.Run("wait 10");
        Assert.Same(tex, page.page2Mat.mainTexture);
        Assert.Equal(Vector3.zero, page.page3.transform.localScale);
        Assert.Contains("scene=MapPage", Host.Run("click btnSkip", "wait 2", "click btnSkip", "wait 2"));
    }
}
