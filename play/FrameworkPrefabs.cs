/*
 * Registers builder delegates with EngineHost under the names the framework asks for, and builds
 * each prefab's hierarchy when the delegate is called. Popup is the shared frame: a dimmed
 * full-screen Image carrying the popup component, a Container image that later builders fill, and
 * an optional close button. StoryBoard, Present, Iap and CheckList start from that frame and add
 * their own children under container. Talk builds speech bubbles for the scene builders, while
 * Loading and Block build standalone roots, Loading on its own canvas.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs the framework opens (loading and block layers, storyboard, present, shop, checklists),
/// and the two builder helpers the scenes share: a popup's frame and the speech bubbles.
/// </summary>
public static class FrameworkPrefabs
{
    public static void Register()
    {
        EngineHost.RegisterPrefab("Loading", Loading);
        // Both block layers come from one builder and differ only in name, so the lambdas defer
        // the call until EngineHost invokes the delegate.
        EngineHost.RegisterPrefab("BlockLayer", () => Block("BlockLayer"));
        EngineHost.RegisterPrefab("BlockLayer2", () => Block("BlockLayer2"));
        EngineHost.RegisterPrefab("StoryBoardPopup", StoryBoard);
        EngineHost.RegisterPrefab("PresentPopup", Present);
        EngineHost.RegisterPrefab("IapPopUp", Iap);
        EngineHost.RegisterPrefab("FreshenupCheckListPopup", () => CheckList("FreshenupCheckListPopup"));
        EngineHost.RegisterPrefab("PartyDecCheckListPopup", () => CheckList("PartyDecCheckListPopup"));
    }

    /// <summary>
    /// A popup's frame: a full-screen dimmed root that takes the taps, with T on it, its
    /// "Container" panel (w x h) and, with close, a "btnClose" wired to Close.
    /// </summary>
    public static T Popup<T>(string name, float w = 600, float h = 800, bool close = true) where T : BasePopUp
    {
        Image root = Build.Image(name, null, 0, 0, 768, 1136);
        root.color = new Color(0f, 0f, 0f, 0.6f);
        T popup = Build.Add<T>(root);
        popup.container = Build.Image("Container", root.transform, 0, 0, w, h).transform;
        if (close)
        {
            // Placed 50 units in from the container's top-right corner: for the default 600x800
            // frame that is (250, 350), so the 80x80 button stays inside the panel.
            Build.Button("btnClose", popup.container, w / 2 - 50, h / 2 - 50, popup.Close, 80, 80);
        }
        return popup;
    }

    /// <summary>
    /// The speech bubbles under parent, hidden until the story shows them.
    /// </summary>
    public static TalkUIController Talk(Transform parent)
    {
        RectTransform root = Build.Ui("TalkUI", parent, 0, 0, 768, 1136);
        TalkUIController talk = Build.Add<TalkUIController>(root);
        talk.left = Bubble("Left", root, -150f);
        talk.right = Bubble("Right", root, 150f);
        talk.btnNext = Build.Button("btnNext", root, 280, -480, talk.Next, 160, 100).gameObject;
        talk.btnNext.SetActive(false);
        root.gameObject.SetActive(false);
        return talk;
    }

    static Image Bubble(string name, Transform parent, float x)
    {
        Image bubble = Build.Image(name, parent, x, 380, 420, 200);
        // Clearing the sprite after Build.Image leaves a plain coloured rectangle until the
        // bubble's sprite is set.
        bubble.sprite = null;
        bubble.raycastTarget = false;
        bubble.gameObject.SetActive(false);
        return bubble;
    }

    static GameObject Loading()
    {
        // Sorting order 100 draws this canvas above canvases left at Build.Canvas's default of 0.
        RectTransform root = Build.Canvas("Loading", 100);
        Build.Image("Bg", root, 0, 0, 768, 1136);
        Build.Add<Loading>(root);
        return root.gameObject;
    }

    static GameObject Block(string name)
    {
        Image layer = Build.Image(name, null, 0, 0, 768, 1136);
        layer.sprite = null;
        // A clear colour keeps the layer invisible, while the full-screen Image still takes
        // raycasts because raycastTarget is left on.
        layer.color = Color.clear;
        Build.Add<BlockLayer>(layer);
        return layer.gameObject;
    }

    static GameObject StoryBoard()
    {
        StoryBoardPopup popup = Popup<StoryBoardPopup>("StoryBoardPopup", 768, 1136, false);
        popup.bg = Build.Image("Bg", popup.container, 0, 0, 768, 1136);
        popup.board = Build.Image("Board", popup.container, 0, 0, 600, 800);
        popup.bg.sprite = null;
        popup.board.sprite = null;
        return popup.gameObject;
    }

    static GameObject Present()
    {
        PresentPopupController popup = Popup<PresentPopupController>("PresentPopup", 600, 800, false);
        popup.present = Build.Button("btnPresent", popup.container, 0, 0, popup.OpenPresent, 300, 300).transform;
        popup.presentOpened = Build.Image("PresentOpened", popup.container, 0, 200, 300, 300).gameObject;
        popup.presentOpened.SetActive(false);
        return popup.gameObject;
    }

    static GameObject Iap()
    {
        IapPopUp popup = Popup<IapPopUp>("IapPopUp");
        Build.Button("btnBuy", popup.container, 0, -200, popup.Buy, 240, 100);
        return popup.gameObject;
    }

    static GameObject CheckList(string name)
    {
        CheckListPopup popup = Popup<CheckListPopup>(name);
        for (int i = 1; i <= 5; i++)
        {
            // Five steps spaced 120 apart: i = 1 gives y 360 - 120 = 240 and i = 5 gives -240;
            // each gets a hidden Tick at its right.
            Image step = Build.Image("Step" + i, popup.container, 0, 360 - i * 120, 400, 100);
            Build.Image("Tick", step.transform, 160, 0, 60, 60).gameObject.SetActive(false);
        }
        return popup.gameObject;
    }
}
