using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as play/ does, on a fresh save folder of its own, and runs its commands.</summary>
public static class Host
{
    public static string Save;

    public static void Start(string scene, bool freshSave = true)
    {
        if (freshSave || Save == null)
        {
            Save = Path.Combine(Path.GetTempPath(), "game-test-" + Path.GetRandomFileName());
        }
        PluginManager.Instance.SetPaid(false);
        Program.Start(Program.FindRoot(), Save, scene);
    }

    /// <summary>Saves as the game would on quit and starts again on the same save.</summary>
    public static void Restart(string scene)
    {
        PlayerPrefs.Save();
        Start(scene, false);
    }

    /// <summary>Runs each command and returns the last state line.</summary>
    public static string Run(params string[] commands)
    {
        string output = "";
        foreach (var c in commands)
        {
            output = Program.Command(c);
        }
        return output.Split('\n').Last(l => l.StartsWith("state:"));
    }
}
