/*
 * Plays Level 6, the spa, through its five tools, the story skip and the present to the map, and
 * checks that the next-story teaser starts only once the present is clicked, not when it appears.
 */
using Xunit;

public class Level6Tests
{
    [Fact]
    public void FiveStepsStoryPresentTeaserThenMap()
    {
        Host.Start("Level6");
        Host.Run("wait 8");
        foreach (var t in new[] { "soap", "towel", "cream", "comb", "lotion" })
        {
            Host.Run("drag " + t + " " + t + "Spot 4");
        }
        Assert.Contains("steps=11111", Host.Run("wait 8"));
        Host.Run("click btnSkip", "wait 3");
        Assert.Contains("scene=MapPage", Host.Run("click btnPresent", "wait 25"));
    }

    [Fact]
    public void ThePresentsCompletionNotItsAppearanceStartsTheTeaser()
    {
        Host.Start("Level6");
        Host.Run("wait 8");
        var page = SpaPageManager.Instance;
        // ShowLevelComplete is started directly, without any steps done.
        page.StartCoroutine(page.ShowLevelComplete());
        Assert.Contains("popups=PresentPopup", Host.Run("wait 20"));
        Assert.False(page.nextStory.gameObject.activeSelf);
        Host.Run("click btnPresent", "wait 2");
        Assert.True(page.nextStory.gameObject.activeSelf);
    }
}
