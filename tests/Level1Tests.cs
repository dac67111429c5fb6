/*
 * Plays Level 1 through host commands and reads the five-digit steps field of the state line,
 * where each grooming step sets its own digit: drier first, then deodorant, tie, brush and rose.
 * StartLevel waits 10 seconds before any input. One test runs every step and the present through
 * to map level 2. The others check how long the drier must be held, that it counts only once, and
 * that the deodorant step needs both odours.
 */
using UnityEngine;
using Xunit;

public class Level1Tests
{
    /// <summary>Waits through the scene lock and the storyboard until the bar is in.</summary>
    static void StartLevel()
    {
        Host.Start("Level1");
        Host.Run("wait 10");
    }

    [Fact]
    public void FiveGroomingStepsThenThePresentReachMapLevel2()
    {
        StartLevel();
        // The trailing number is the drag's hold, which the Level 2 helper names hold: 5 completes
        // the drier step, while 1 does not.
        Assert.Contains("steps=10000", Host.Run("drag Drier Head 5", "wait 1"));
        Host.Run("click btnDeodorant", "wait 1", "click Deodorant", "wait 1", "drag Spray Odor1 4", "wait 1");
        Assert.Contains("steps=11000", Host.Run("drag Spray Odor2 4", "wait 1"));
        Assert.Contains("steps=11100", Host.Run("click btnTie", "wait 1", "click P0", "wait 1"));
        // The chosen tie, P0, is still in the scene after it is clicked.
        Assert.NotNull(Program.Find("P0"));
        Assert.Contains("steps=11110", Host.Run("drag Brush ShoeDirt 3", "wait 1"));
        Assert.Contains("steps=11111", Host.Run("click btnRose", "wait 1", "click Rose", "wait 1"));
        Assert.Equal("flower", FreshenupPageManager.Instance.viewController.zac.GetComponent<Animator>().playingState);
        Assert.Contains("popups=PresentPopup", Host.Run("wait 3"));
        // A regex, so other fields may sit between the scene and map fields.
        Assert.Matches("scene=MapPage .*map=2", Host.Run("click btnPresent", "wait 4"));
    }

    [Fact]
    public void TheHairDriesOnlyAfterALongDragAndCountsOnce()
    {
        StartLevel();
        // A drag held for 1 leaves the steps at 00000, whereas one held for 5 gives 10000.
        Assert.Contains("steps=00000", Host.Run("drag Drier Head 1", "wait 1"));
        Assert.Contains("steps=10000", Host.Run("drag Drier Head 5", "wait 1"));
        Assert.True(FreshenupPageManager.Instance.viewController.hairs[2].gameObject.activeSelf);
        var particle = FreshenupPageManager.Instance.quanpingParticle;
        // With the particle stopped by hand, a second drier drag must neither change the steps nor
        // start the particle again.
        particle.Stop();
        Assert.Contains("steps=10000", Host.Run("drag Drier Hair2 1", "wait 1"));
        Assert.False(particle.isPlaying);
    }

    [Fact]
    public void TheDeodorantStepNeedsBothOdours()
    {
        StartLevel();
        Host.Run("click btnDeodorant", "wait 1", "click Deodorant", "wait 1");
        // Choosing the deodorant removes its button and shows a HandTip.
        Assert.Null(Program.Find("btnDeodorant"));
        Assert.NotNull(Program.Find("HandTip"));
        Assert.Contains("steps=00000", Host.Run("drag Spray Odor1 4", "wait 1"));
        // The first odour disappears and the HandTip goes, but no digit is set until the second
        // odour is done. Only the second digit turns to 1, because the drier step was skipped.
        Assert.Null(Program.Find("Odor1"));
        Assert.Null(Program.Find("HandTip"));
        Assert.Contains("steps=01000", Host.Run("drag Spray Odor2 4", "wait 1"));
    }
}
