/*
 * Checks framework rules on two small scenes registered here: a scene holding one button that
 * counts clicks, and a scene whose page preloads one texture. The static Start clears the shared
 * log and click counter, registers both scenes and a popup prefab, then starts the host on the
 * button scene, so each test calls it first. The hooks in TestPopup and TestPage append to m_Log,
 * which lets tests assert the order of calls and whether a Loading object still exists at each
 * hook.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The framework rules the pages rest on, on small scenes of their own.</summary>
public class FrameworkTests
{
    /// <summary>
    /// Shared by the hooks and listeners of every test and cleared only in Start, so it holds one
    /// test's entries only when Start runs at that test's beginning.
    /// </summary>
    static readonly List<string> m_Log = new List<string>();
    static int m_Clicks;

    public class TestPopup : BasePopUp
    {
        protected override void OnClose()
        {
            m_Log.Add("OnClose");
        }
    }

    public class TestPage : GamePageManager
    {
        protected override void Init()
        {
            // Logs two facts at Init: whether the preload path is already in loadedTexture2D, and
            // whether a Loading object still exists; the loading test expects "Init loaded=True
            // loading=True".
            m_Log.Add("Init loaded=" + loadedTexture2D.ContainsKey("Level4/lock.png") + " loading=" + (bool)FindObjectOfType<Loading>());
        }

        protected override void OnLoadingRemoved()
        {
            // The loading test expects loading=False here, so this hook must run only once the
            // Loading object is gone.
            m_Log.Add("OnLoadingRemoved loading=" + (bool)FindObjectOfType<Loading>());
        }
    }

    static void Start()
    {
        m_Log.Clear();
        m_Clicks = 0;
        EngineHost.RegisterScene("FrameworkTest", () =>
        {
            Build.Button("Target", Build.Scene(), 0, 0, () => m_Clicks++);
        });
        EngineHost.RegisterScene("FrameworkPage", () =>
        {
            Build.Scene();
            Build.Go("Page").AddComponent<TestPage>().preloadPaths = new[] { "Level4/lock.png" };
        });
        // BasePopUp.Show<TestPopup>("TestPopup") finds this factory by the name given here.
        EngineHost.RegisterPrefab("TestPopup", () => FrameworkPrefabs.Popup<TestPopup>("TestPopup").gameObject);
        Host.Start("FrameworkTest");
    }

    [Fact]
    public void PopupCloseRunsOnCloseThenItsEventThenIsGone()
    {
        Start();
        TestPopup popup = BasePopUp.Show<TestPopup>("TestPopup");
        // The Unity bool check on popup tells whether it still exists when the event fires; the
        // expected log "event" means the event is raised before the popup is destroyed.
        popup.onCloseEvent.AddListener(() => m_Log.Add(popup ? "event" : "event after destroy"));
        Assert.Contains("popups=TestPopup", Host.Run("wait 0.5"));
        Assert.Contains("popups=-", Host.Run("click btnClose", "wait 0.5"));
        Assert.Equal(new[] { "OnClose", "event" }, m_Log);
        Assert.True(popup == null);
    }

    [Fact]
    public void LoadingHandsOverToAPageThatPreloadsThenInitsThenIsUncovered()
    {
        Start();
        Loading.Create("FrameworkPage", 0.5f);
        // Loading.Create is given 0.5f: after 0.3 seconds the old scene is still current, and 0.5
        // seconds later (0.8 in all) the page scene has loaded.
        Assert.Contains("scene=FrameworkTest", Host.Run("wait 0.3"));
        Assert.Contains("scene=FrameworkPage", Host.Run("wait 0.5"));
        Assert.Equal(new[] { "Init loaded=True loading=True", "OnLoadingRemoved loading=False" }, m_Log);
    }

    [Fact]
    public void NoClickReachesAButtonUntilEveryBlockLayerShowIsRemoved()
    {
        Start();
        BlockLayer.Show();
        BlockLayer.Show("BlockLayer2");
        Host.Run("click Target");
        // Two Show calls need two Remove calls: after only one, the click below still leaves the
        // counter at 0.
        BlockLayer.Remove();
        Host.Run("wait 0.1", "click Target");
        Assert.Equal(0, m_Clicks);
        BlockLayer.Remove();
        Host.Run("wait 0.1", "click Target");
        Assert.Equal(1, m_Clicks);
    }

    [Fact]
    public void ProgressKeepsOnlyWhatWasSavedAcrossARestart()
    {
        Start();
        // A fresh save starts at map level 1.
        Assert.Equal(1, UnlockManager.instance.GetUnlockMapLevel());
        UnlockManager.instance.SetMapLevel(3);
        UnlockManager.currentLv = 4;
        // SetMapLevel survives the restart, but currentLv set directly falls back to 1 until
        // SaveCurrentlv stores it.
        Host.Restart("FrameworkTest");
        Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
        Assert.Equal(1, UnlockManager.currentLv);
        UnlockManager.currentLv = 2;
        UnlockManager.instance.SaveCurrentlv();
        Host.Restart("FrameworkTest");
        Assert.Equal(2, UnlockManager.currentLv);
    }
}
