/*
 * Tests purchases on Levels 1 and 5. Host.Start always marks the player unpaid, and tests call
 * SetPaid(true) to act as a paid buyer. Tool reads the BaseTool on a named object.
 */
using UnityEngine;
using Xunit;

public class PurchaseTests
{
    static BaseTool Tool(string name)
    {
        return Program.Find(name).GetComponent<BaseTool>();
    }

    [Fact]
    public void UnpaidBuyLeavesTheToolLockedAndTheLevelPlayable()
    {
        Host.Start("Level1");
        // An unpaid buy leaves the IapPopUp open and the tool locked, while the drier step still
        // completes after the popup is closed.
        Assert.Contains("popups=IapPopUp", Host.Run("wait 10", "click Perfume", "wait 1", "click btnBuy", "wait 1"));
        Assert.True(Tool("Perfume").isLocked);
        Assert.Contains("steps=10000 map=1 level=1 popups=-", Host.Run("click btnClose", "wait 1", "drag Drier Head 5", "wait 1"));
    }

    [Fact]
    public void PaidFullLevelUnlocksLevel1sTool()
    {
        Host.Start("Level1");
        PluginManager.Instance.SetPaid(true);
        Host.Run("wait 10", "click Perfume", "wait 1", "click btnBuy", "wait 1");
        Assert.False(Tool("Perfume").isLocked);
        // Once paid, the drag component is enabled and the Lock child is hidden.
        Assert.True(Tool("Perfume").GetComponent<UGUIDrag>().enabled);
        Assert.False(Program.Find("Perfume").transform.Find("Lock").gameObject.activeSelf);
        var armpit = Program.Find("Armpit").GetComponent<SpriteRenderer>();
        EngineHost.PointerDown(Camera.main.WorldToScreenPoint(Program.Find("Perfume").transform.position));
        EngineHost.Step();
        EngineHost.PointerMove(Camera.main.WorldToScreenPoint(armpit.transform.position));
        EngineHost.Run(1f);
        // After one second over the armpit its alpha is part way down and the perfume still
        // exists; after another second the perfume is gone and the alpha is below 0.1.
        Assert.InRange(armpit.color.a, 0.1f, 0.9f);
        Assert.NotNull(Program.Find("Perfume"));
        EngineHost.Run(1f);
        Assert.Null(Program.Find("Perfume"));
        Assert.True(armpit.color.a < 0.1f);
    }

    [Fact]
    public void PaidContentUnlocksLevel5IconsInTheBarAndTheOpenFloorPaint()
    {
        Host.Start("Level5");
        Host.Run("wait 12", "click BtnFlower", "wait 2.5");
        var flower = PartyDecoaManager.Instance.viewController.flower1;
        var before = flower.sprite;
        // A locked flower opens the IapPopUp and leaves the flower's sprite unchanged.
        Assert.Contains("popups=IapPopUp", Host.Run("click Flower_1", "wait 1"));
        Assert.Equal(before, flower.sprite);
        Host.Run("click btnClose", "wait 1");
        // The floor paint popup is opened before paying, so the check at the end shows that an
        // already open popup unlocks every sticker icon, inactive ones included.
        var paint = BasePopUp.Show<FloorPaintPopupController>("FloorPaintPopup");
        PluginManager.Instance.SetPaid(true);
        Host.Run("wait 1");
        IapPopUp.Show(IapPopUp.IapShopType.Full_Content);
        Host.Run("wait 1", "click btnBuy", "wait 1");
        Assert.False(Tool("Flower_1").isLocked);
        Assert.All(paint.stickerIcons.GetComponentsInChildren<ToolIconButton>(true), t => Assert.False(t.isLocked));
    }
}
