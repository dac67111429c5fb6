/*
 * Tests the map page. Save stores a map level and current level, then restarts so the page reads
 * them back from the save. Walk clicks a node and, for up to 90 frames, records each roadLvs node
 * the sign stands on, in order. The tests cover walking forward and back, a locked node taking no
 * tap, a newly unlocked level revealed once, and the sound toggle being kept.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MapPageTests
{
    static void Save(int map, int current)
    {
        Host.Start("MapPage");
        UnlockManager.instance.SetMapLevel(map);
        UnlockManager.currentLv = current;
        UnlockManager.instance.SaveCurrentlv();
        Host.Restart("MapPage");
        Host.Run("wait 2");
    }

    /// <summary>Taps the node and lists the nodes the sign stands on while it walks.</summary>
    static string Walk(string node)
    {
        var sign = Program.Find("sign").transform;
        var nodes = Program.Find("roadLvs").transform;
        var seen = new List<string>();
        Host.Run("click " + node);
        // The Unity bool check on sign ends the loop early once the sign is destroyed, as when a
        // level scene loads.
        for (int f = 0; f < 90 && sign; f++)
        {
            for (int i = 0; i < nodes.childCount; i++)
            {
                var n = nodes.GetChild(i);
                // The sign stays on a node for many frames, so a node is added only when it
                // differs from the last one recorded.
                if ((n.position - sign.position).magnitude < 0.01f && (seen.Count == 0 || seen[seen.Count - 1] != n.name))
                {
                    seen.Add(n.name);
                }
            }
            EngineHost.Step();
        }
        return string.Join(",", seen);
    }

    [Fact]
    public void TapWalksToTheLevelAndKeepsIt()
    {
        Save(4, 1);
        Assert.Equal("L1,L2", Walk("L2"));
        // Walking from L1 to L2 loads Level2 with level=2, and a restart keeps level=2.
        Assert.Matches("scene=Level2 .* map=4 level=2 ", Host.Run("wait 2"));
        Host.Restart("MapPage");
        Assert.Contains("level=2", Host.Run("wait 2"));
    }

    [Fact]
    public void SignWalksTheNodesBack()
    {
        Save(4, 4);
        // Going back from L4 to L1 passes every node in between in reverse.
        Assert.Equal("L4,L3,L2,L1", Walk("L1"));
        Assert.Contains("level=1", Host.Run("wait 2"));
    }

    [Fact]
    public void LockedNodeTakesNoTap()
    {
        Save(4, 1);
        var sign = Program.Find("sign").transform.position;
        // L6 lies beyond unlocked map level 4: the state is unchanged, no BlockLayer2 appears, and
        // the sign does not move.
        Assert.Contains("scene=MapPage steps=00000 map=4 level=1 popups=-", Host.Run("click L6", "wait 3"));
        Assert.Null(Program.Find("BlockLayer2"));
        Assert.Equal(sign, Program.Find("sign").transform.position);
    }

    [Fact]
    public void HandedOverLevelIsRevealedOnce()
    {
        Save(2, 1);
        // With "UnlockedMap" handed over, L2 shows gray with its collider off at 0.2 seconds, then
        // is revealed within a further second. On the second load it is already unlocked at 0.2
        // seconds.
        BasePageManager.sharedData["UnlockedMap"] = 2;
        EngineHost.LoadScene("MapPage");
        Host.Run("wait 0.2");
        var node = Program.Find("L2");
        Assert.Equal("map_gray", node.GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(node.GetComponent<Collider2D>().enabled);
        Host.Run("wait 1");
        Assert.Equal("map_unlocked", node.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(node.GetComponent<Collider2D>().enabled);
        Assert.True(MapPageManager.Instance.togetherParticle.isPlaying);
        EngineHost.LoadScene("MapPage");
        Host.Run("wait 0.2");
        Assert.Equal("map_unlocked", Program.Find("L2").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void SoundToggleMutesAndIsKept()
    {
        Save(1, 1);
        // With the toggle on, the volume is 0; the restart keeps both the toggle state and the
        // mute, and clicking again sets the volume to 1 and stores 1 under "audio".
        Host.Run("click btnSound");
        Assert.Equal(0f, AudioListener.volume);
        Host.Restart("MapPage");
        Host.Run("wait 2");
        Assert.True(Program.Find("btnSound").GetComponent<UnityEngine.UI.Toggle>().isOn);
        Assert.Equal(0f, AudioListener.volume);
        Host.Run("click btnSound");
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("audio", 0));
    }
}
