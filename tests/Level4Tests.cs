/*
 * Plays Level 4, the car repair. StartRepair skips the cutscene and waits for the tool bar. Each
 * of the five tools is then dragged onto its own "<tool>Spot" target. The tests follow the whole
 * path to map level 5 and check three things: that a double skip starts the repair only once, that
 * a tool sets its step only after enough hold, and how a colour tints the car.
 */
using UnityEngine;
using Xunit;

public class Level4Tests
{
    static readonly string[] Tools = { "hammer", "wrench", "sponge", "brush", "polish" };

    /// <summary>Skips the cutscene and waits for the repair bar.</summary>
    static void StartRepair()
    {
        Host.Start("Level4");
        Host.Run("wait 12", "click btnSkip", "wait 3");
    }

    [Fact]
    public void RepairColourAndCloseReachMapLevel5()
    {
        StartRepair();
        foreach (var t in Tools)
        {
            // This builds commands such as "drag hammer hammerSpot 4", each held for 4.
            Host.Run("drag " + t + " " + t + "Spot 4");
        }
        Assert.Contains("steps=11111", Host.Run("wait 3"));
        Host.Run("click Color_1", "click btnDone", "wait 4");
        var state = Host.Run("click btnPresent", "wait 4");
        Assert.Contains("scene=MapPage", state);
        Assert.Contains("map=5", state);
    }

    [Fact]
    public void SkipStartsTheRepairOnce()
    {
        Host.Start("Level4");
        Host.Run("wait 12");
        // The three raw outputs are joined, so the error check covers both skip taps and the
        // 40-second wait.
        string log = Program.Command("click btnSkip") + Program.Command("click btnSkip") + Program.Command("wait 40");
        Assert.DoesNotContain("Error", log);
        Assert.Null(Program.Find("btnNext"));
        // After a single start, every tool ends with anchored x at 0.
        Assert.All(CarRepairManager.Instance.viewController.tools, t => Assert.Equal(0f, ((RectTransform)t.transform).anchoredPosition.x));
    }

    [Fact]
    public void AToolSetsItsStepOnlyWhenBackWithItsSpotsGone()
    {
        StartRepair();
        // A hold of 1 leaves the spot and the steps unchanged, while a hold of 3 sets the first
        // digit.
        Assert.Contains("steps=00000", Host.Run("drag hammer hammerSpot 1", "wait 1"));
        Assert.NotNull(Program.Find("hammerSpot"));
        Assert.Contains("steps=10000", Host.Run("drag hammer hammerSpot 3", "wait 1"));
    }

    [Fact]
    public void AColourTintsTheCar()
    {
        StartRepair();
        var page = CarRepairManager.Instance;
        // Setting all five flags and calling CheckLevelComplete(false) reaches the colour bar
        // without any dragging.
        page.STEP_1 = page.STEP_2 = page.STEP_3 = page.STEP_4 = page.STEP_5 = true;
        page.CheckLevelComplete(false);
        Host.Run("wait 3", "click Color_2");
        // Color_2 gives pure blue (0, 0, 1).
        Assert.Equal(new Color(0, 0, 1), page.viewController.car.color);
    }
}
