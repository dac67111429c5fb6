/*
 * Plays Level 2 with command lists built from Opening and Drags. Opening waits, polishes the stone
 * with Tool0, picks ring style 3 and closes the choice. Drags yields one drag per numbered target
 * of a tool. The full run sends commands straight to Program.Command so that every output can be
 * searched for errors. The other two tests drive frames by hand through EngineHost pointer calls,
 * to count hover frames or hold a drag open.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Level 2, ring design: polish the stone, choose the ring, five tool steps, decorate, then map level 3.</summary>
public class Level2Tests
{
    static readonly string[] Opening = { "wait 12", "drag Tool0 Stone 11", "wait 3", "click Style_3", "click BtnClose", "wait 2" };

    /// <summary>
    /// For example, Drags("Tool1", "Dent", 3, "2.5") yields "drag Tool1 Dent1 2.5", "drag Tool1
    /// Dent2 2.5", "drag Tool1 Dent3 2.5" and then "wait 1"; with rub set, a "wait 0.5" follows
    /// each drag.
    /// </summary>
    static IEnumerable<string> Drags(string tool, string target, int n, string hold, bool rub = false)
    {
        for (int i = 1; i <= n; i++)
        {
            yield return "drag " + tool + " " + target + i + " " + hold;
            if (rub)
            {
                yield return "wait 0.5";
            }
        }
        yield return "wait 1";
    }

    [Fact]
    public void ThePlayerDesignsTheRingAndOpensMapLevel3()
    {
        Host.Start("Level2");
        var commands = Opening.Concat(Drags("Tool1", "Dent", 3, "2.5")).Concat(Drags("Tool2", "Seam", 4, "2.5"))
            .Concat(Drags("Tool3", "Stain", 4, "2")).Concat(Drags("Tool6", "Foam", 4, "2", true))
            .Concat(Drags("Tool4", "Scratch", 4, "2.5", true)).Concat(Drags("Tool5", "Hole", 5, "2"))
            .Concat(new[] { "wait 3", "click Color_4", "click Big_1", "click Medium_2", "click Small_0", "click BtnClose", "wait 3", "click btnPresent", "wait 4" });
        // Select is lazy, so ToList runs every command once, in order, and keeps each full output
        // for the error check.
        var outputs = commands.Select(Program.Command).ToList();
        Assert.DoesNotContain(outputs, o => o.Contains("Error"));
        var states = outputs.Select(o => o.Split('\n').Last(l => l.StartsWith("state:"))).ToList();
        // Splitting "state: scene=X steps=... ..." on spaces puts the steps field at index 2. The
        // Where drops states from before the first step, and Distinct keeps first occurrences in
        // order, so each step must add exactly one digit.
        var steps = states.Select(s => s.Split(' ')[2]).Where(s => s.StartsWith("steps=1")).Distinct();
        Assert.Equal(new[] { "steps=10000", "steps=11000", "steps=11100", "steps=11110", "steps=11111" }, steps);
        Assert.StartsWith("state: scene=MapPage steps=", states.Last());
        // The spaces around map=3 keep a longer number such as map=30 from matching.
        Assert.Contains(" map=3 ", states.Last());
    }

    [Fact]
    public void TheStoneAdvancesEvery81HoverFramesWithItsPictureAndProgress()
    {
        Host.Start("Level2");
        Host.Run("wait 12");
        var ui = RingDesignManager.Instance.uiController;
        var stone = RingDesignManager.Instance.viewController.stone;
        // Pressing on Tool0, stepping one frame and then moving over the stone keeps the tool
        // hovering there while frames are stepped by hand.
        EngineHost.PointerDown(Camera.main.WorldToScreenPoint(Program.Find("Tool0").transform.position));
        EngineHost.Step();
        EngineHost.PointerMove(Camera.main.WorldToScreenPoint(stone.transform.position));
        var seen = new List<string>();
        // Here frames counts the frames since the last change, and total caps the loop at 400
        // frames in case the progress never reaches 1. The extra Step after a change, taken before
        // the sprite is read, is not counted, so each expected gap of 81 counts only loop frames.
        for (int frames = 1, total = 0; ui.proBar.progress < 1 && total < 400; frames++, total++)
        {
            float before = ui.proBar.progress;
            EngineHost.Step();
            if (ui.proBar.progress != before)
            {
                EngineHost.Step();
                seen.Add(frames + " " + ui.proBar.progress.ToString("F1") + " " + stone.sprite.name);
                frames = 1;
            }
        }
        Assert.Equal(new[] { "81 0.4 Level2/stone/stone_2_2.png", "81 0.6 Level2/stone/stone_2_3.png",
            "81 0.8 Level2/stone/stone_2_4.png", "81 1.0 Level2/stone/stone_2_4.png" }, seen);
        EngineHost.PointerUp();
        // Once the pointer is released and 2.5 seconds pass, the stone is destroyed and the ring
        // style icons are shown.
        EngineHost.Run(2.5f);
        Assert.False(stone);
        Assert.True(ui.ringStyleIcons.gameObject.activeInHierarchy);
    }

    [Fact]
    public void AToolsStepIsSetOnlyAfterItsLastTargetAndItsReturn()
    {
        Host.Start("Level2");
        // Only three of the four scratches are done here; the fourth is dragged by hand below.
        Host.Run(Opening.Concat(Drags("Tool4", "Scratch", 3, "2.5", true)).ToArray());
        Assert.False(RingDesignManager.Instance.STEP_4);
        EngineHost.PointerDown(Camera.main.WorldToScreenPoint(Program.Find("Tool4").transform.position));
        EngineHost.Step();
        EngineHost.PointerMove(Camera.main.WorldToScreenPoint(Program.Find("Scratch4").transform.position));
        EngineHost.Run(2.5f);
        // The last scratch is gone while the tool is still held, yet the step is set only after
        // the pointer is lifted and half a second passes.
        Assert.Null(Program.Find("Scratch4"));
        Assert.False(RingDesignManager.Instance.STEP_4);
        EngineHost.PointerUp();
        EngineHost.Run(0.5f);
        Assert.True(RingDesignManager.Instance.STEP_4);
    }
}
