/*
 * Plays Level 5, the party decoration, by joining named command lists through the local Run.
 * Clean.Take(1) is only the opening "wait 12", so most tests begin without the cleaning step. The
 * five digits are set by cleaning, flowers, lamp, floor and light colour. The other tests check
 * that the lamp needs all five parts, that stickers stop at twenty, pinch limits on a sticker,
 * single choice and clearing of background colours, and that the flower step counts once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level5Tests
{
    /// <summary>
    /// Three rubbish drags with Tool1 set the first digit.
    /// </summary>
    static readonly string[] Clean = { "wait 12", "drag Tool1 Rubbish_1", "wait 1", "drag Tool1 Rubbish_2", "wait 1", "drag Tool1 Rubbish_3", "wait 1" };
    static readonly string[] Flowers = { "click BtnFlower", "wait 2.5", "click Flower_3", "click BtnBack", "wait 2" };
    /// <summary>
    /// This list places only four of the five lamp parts, so callers add "drag Part5 Bottom"
    /// themselves and LampNeedsEveryPart can stop one part short.
    /// </summary>
    static readonly string[] Lamp = { "click BtnDecoraLight", "wait 1", "click Style2", "wait 3.5", "drag Part1 Bottom", "drag Part2 Bottom", "drag Part3 Bottom", "drag Part4 Bottom" };
    static readonly string[] Floor = { "drag Tool4 Floor", "wait 3", "click BtnSticker", "wait 1.2" };

    static string Run(params string[][] parts)
    {
        // SelectMany flattens the lists in the order they are given.
        return Host.Run(parts.SelectMany(p => p).ToArray());
    }

    [Fact]
    public void FiveStepsThenDialogueLeadToMapSix()
    {
        Host.Start("Level5");
        Assert.Contains("steps=10000", Run(Clean));
        Assert.Contains("steps=11000", Run(Flowers));
        Assert.Contains("steps=11100", Run(Lamp, new[] { "drag Part5 Bottom", "wait 6" }));
        Assert.Contains("steps=11110", Run(Floor, new[] { "click Sticker_3", "click btnClose", "wait 1" }));
        Assert.Contains("steps=11111", Host.Run("click BtnLightColor", "wait 2.5", "click Color_4", "click BtnBack", "wait 6"));
        // A 45-second wait and btnNext come before the present popup appears.
        Assert.Contains("popups=PresentPopup", Host.Run("wait 45", "click btnNext", "wait 3"));
        Assert.Matches("scene=MapPage .*map=6", Host.Run("click btnPresent", "wait 3"));
    }

    [Fact]
    public void LampNeedsEveryPart()
    {
        Host.Start("Level5");
        // With four parts placed, the lamp popup is still open after 6 seconds and no digit is
        // set.
        Assert.Contains("steps=00000 map=1 level=1 popups=DecoraLightPopup", Run(Clean.Take(1).ToArray(), Lamp, new[] { "wait 6" }));
        // Placing the fifth part sets the third digit and closes the popup.
        Assert.Contains("steps=00100 map=1 level=1 popups=-", Host.Run("drag Part5 Bottom", "wait 6"));
    }

    [Fact]
    public void StickersStopAtTwenty()
    {
        Host.Start("Level5");
        // Twenty-one clicks on Icon leave only 20 stickers in the container.
        Run(Clean.Take(1).ToArray(), Floor, Enumerable.Repeat("click Icon", 21).ToArray());
        Assert.Equal(20, Object.FindObjectOfType<FloorPaintPopupController>().stickerContainer.childCount);
    }

    [Fact]
    public void TwoFingersScaleAndTurnAStickerWithinLimitsAndLiftingEndsTheGesture()
    {
        Host.Start("Level5");
        Run(Clean.Take(1).ToArray(), Floor, new[] { "click Sticker_3", "pinch Sticker_3 40 30" });
        var sticker = Program.Find("Sticker_3").transform;
        // "pinch Sticker_3 40 30" gives scale x 140 and a z rotation of 30; a huge pinch is capped
        // at 300 and a huge negative one at 70.
        Assert.Equal(140f, sticker.localScale.x, 1);
        Assert.Equal(30f, sticker.localEulerAngles.z, 1);
        Host.Run("pinch Sticker_3 1000 0");
        Assert.Equal(300f, sticker.localScale.x);
        Host.Run("pinch Sticker_3 -1000 0");
        Assert.Equal(70f, sticker.localScale.x);
        Host.Run("drag Sticker_3 BtnPen");
        // Dragging the sticker onto BtnPen ends with the sticker destroyed.
        Assert.False(sticker);
    }

    [Fact]
    public void TheBackgroundColoursAreOneChoiceThatClearUndoes()
    {
        Host.Start("Level5");
        Run(Clean.Take(1).ToArray(), Floor, new[] { "click BtnBg", "wait 1.2", "click Bg_2", "click Bg_3" });
        var paint = Object.FindObjectOfType<FloorPaintPopupController>();
        var toggles = paint.bgColorIcons.GetComponentsInChildren<Toggle>();
        // After Bg_2 and then Bg_3, only the third of the five toggles is on.
        Assert.Equal(new[] { false, false, true, false, false }, toggles.Select(t => t.isOn));
        Host.Run("click BtnClear", "wait 1");
        Assert.All(toggles, t => Assert.False(t.isOn));
        // Clear turns every toggle off and sets the background back to white.
        Assert.Equal(Color.white, paint.bg.color);
    }

    [Fact]
    public void ClosingTheFlowerBarCountsOnce()
    {
        Host.Start("Level5");
        Assert.Contains("steps=01000", Run(Clean.Take(1).ToArray(), Flowers));
        var page = PartyDecoaManager.Instance;
        page.quanpingParticle.Stop();
        // Running the flower commands a second time keeps 01000 and does not restart the stopped
        // particle.
        Assert.Contains("steps=01000", Run(Flowers));
        Assert.False(page.quanpingParticle.isPlaying);
    }
}
