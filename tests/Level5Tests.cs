using System.Linq;
using UnityEngine;
using Xunit;

public class Level5Tests
{
    static readonly string[] Clean = { "wait 12", "drag Tool1 Rubbish_1", "wait 1", "drag Tool1 Rubbish_2", "wait 1", "drag Tool1 Rubbish_3", "wait 1" };
    static readonly string[] Flowers = { "click BtnFlower", "wait 2.5", "click Flower_3", "click BtnBack", "wait 2" };
    static readonly string[] Lamp = { "click BtnDecoraLight", "wait 1", "click Style2", "wait 3.5", "drag Part1 Bottom", "drag Part2 Bottom", "drag Part3 Bottom", "drag Part4 Bottom" };
    static readonly string[] Floor = { "drag Tool4 Floor", "wait 3", "click BtnSticker", "wait 1.2" };

    static string Run(params string[][] parts)
    {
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
        Assert.Contains("popups=PresentPopup", Host.Run("wait 45", "click btnNext", "wait 3"));
        Assert.Matches("scene=MapPage .*map=6", Host.Run("click btnPresent", "wait 3"));
    }

    [Fact]
    public void LampNeedsEveryPart()
    {
        Host.Start("Level5");
        Assert.Contains("steps=00000 map=1 level=1 popups=DecoraLightPopup", Run(Clean.Take(1).ToArray(), Lamp, new[] { "wait 6" }));
        Assert.Contains("steps=00100 map=1 level=1 popups=-", Host.Run("drag Part5 Bottom", "wait 6"));
    }

    [Fact]
    public void StickersStopAtTwenty()
    {
        Host.Start("Level5");
        Run(Clean.Take(1).ToArray(), Floor, Enumerable.Repeat("click Icon", 21).ToArray());
        Assert.Equal(20, Object.FindObjectOfType<FloorPaintPopupController>().stickerContainer.childCount);
    }

    [Fact]
    public void ClosingTheFlowerBarCountsOnce()
    {
        Host.Start("Level5");
        Assert.Contains("steps=01000", Run(Clean.Take(1).ToArray(), Flowers));
        var page = PartyDecoaManager.Instance;
        page.quanpingParticle.Stop();
        Assert.Contains("steps=01000", Run(Flowers));
        Assert.False(page.quanpingParticle.isPlaying);
    }
}
