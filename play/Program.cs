/*
 * Drives the game from standard input. Main fixes the culture, finds the root folder, starts the
 * first scene and then passes each non-blank trimmed line to Command. Command carries out one
 * action through EngineHost, then appends the engine's collected logs and a one-line state
 * summary. Press and Pinch turn taps, drags and pinches into pointer events spread over several
 * frames, with a Step after each event. PlayerPrefs are saved once input ends.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: does Unity's part. Registers the scenes and prefabs, loads the first scene, then runs
/// the commands read from standard input (wait, click, drag, pinch, show), printing what the engine logged
/// and a state line after each.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // With the invariant culture, float.Parse in commands and the number formatting in State
        // and Describe use '.' as the decimal point on any machine.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        var root = FindRoot();
        // The first argument picks the start scene, defaulting to StoryPage; saves go to "save"
        // under the root.
        Start(root, Path.Combine(root, "save"), args.Length > 0 ? args[0] : "StoryPage");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
            {
                Console.WriteLine(Command(line.Trim()));
            }
        }
        // Reached only when ReadLine returns null at the end of input.
        PlayerPrefs.Save();
    }

    /// <summary>The folder that holds Assets/StreamingAssets, from the working folder or the program's.</summary>
    public static string FindRoot()
    {
        // Searches up from the working folder first, then up from the program's folder; running
        // from root/bin/Debug finds root two levels up.
        foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                if (Directory.Exists(Path.Combine(d.FullName, "Assets", "StreamingAssets")))
                {
                    return d.FullName;
                }
            }
        }
        throw new DirectoryNotFoundException("Assets/StreamingAssets not found");
    }

    public static void RegisterAll()
    {
        FrameworkPrefabs.Register();
        StoryPageScene.Register();
        MapPageScene.Register();
        Level1Scene.Register();
        Level2Scene.Register();
        Level4Scene.Register();
        Level5Scene.Register();
        Level6Scene.Register();
    }

    /// <summary>Resets the engine on the given save folder and loads the scene.</summary>
    public static void Start(string root, string saveFolder, string scene)
    {
        RegisterAll();
        EngineHost.Setup(Path.Combine(root, "Assets", "StreamingAssets"), saveFolder);
        UnlockManager.Load();
        // Clearing sharedData drops anything left over from an earlier Start in the same process.
        BasePageManager.sharedData.Clear();
        EngineHost.LoadScene(scene);
        EngineHost.Step();
    }

    public static string Command(string line)
    {
        // Empty entries are dropped, so repeated spaces are harmless; words[0] always exists
        // because Main passes only non-blank lines, but a command missing an argument throws an
        // index error.
        var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        var output = new StringBuilder();
        switch (words[0])
        {
            case "wait":
                EngineHost.Run(float.Parse(words[1]));
                break;
            case "click":
            case "drag":
            case "pinch":
                var from = Find(words[1]);
                // Only a drag with a second name gets a separate target; click, pinch and a
                // one-name drag use the same object for both ends.
                var to = words[0] == "drag" && words.Length > 2 ? Find(words[2]) : from;
                if (from == null || to == null)
                {
                    // from is checked first, so the message names words[2] only when the first
                    // object was found.
                    output.AppendLine("no active object named " + (from == null ? words[1] : words[2]));
                    break;
                }
                if (words[0] == "pinch")
                {
                    Pinch(ScreenPoint(from), float.Parse(words[2]), float.Parse(words[3]));
                }
                else
                {
                    // A click holds for 0 seconds; a drag holds for its third argument or 1
                    // second, so "drag soap Bella 0.5" moves to Bella and holds half a second.
                    Press(ScreenPoint(from), ScreenPoint(to), words[0] == "drag" ? (words.Length > 3 ? float.Parse(words[3]) : 1f) : 0f);
                }
                break;
            case "show":
                output.Append(words.Length > 1 ? Describe(words[1]) : ListInputs());
                break;
            default:
                output.AppendLine("unknown command: " + words[0] + " (wait S, click NAME, drag NAME TARGET [S], pinch NAME PIXELS DEGREES, show [NAME])");
                break;
        }
        foreach (var log in EngineHost.Logs)
        {
            output.AppendLine(log);
        }
        // Clearing after copying keeps each command's output to the logs from its own action, with
        // the state line always last.
        EngineHost.Logs.Clear();
        return output.Append(State()).ToString();
    }

    public static string State()
    {
        var page = GamePageManager.gamePageInstance;
        // The five step flags become digits, so only STEP_1 and STEP_2 set gives "11000"; with no
        // game page it prints "-".
        var steps = page ? string.Concat(new[] { page.STEP_1, page.STEP_2, page.STEP_3, page.STEP_4, page.STEP_5 }.Select(s => s ? "1" : "0")) : "-";
        // Popup names are the prefab names that BasePopUp.Show gives to their roots.
        var popups = string.Join(",", UnityEngine.Object.FindObjectsOfType<BasePopUp>().Select(p => p.name));
        return string.Format("state: scene={0} steps={1} map={2} level={3} popups={4}", EngineHost.SceneName, steps,
            UnlockManager.instance.GetUnlockMapLevel(), UnlockManager.currentLv, popups.Length > 0 ? popups : "-");
    }

    /// <summary>The active object of that name, the latest made when there are several.</summary>
    public static GameObject Find(string name)
    {
        // Unity's FindObjectsOfType skips inactive objects; with no match the result is null.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.name == name);
    }

    static Vector2 ScreenPoint(GameObject go)
    {
        var col = go.GetComponent<Collider2D>();
        // A collider's bounds centre is used when there is one, since a sprite's pivot and its
        // clickable area can differ.
        return Camera.main.WorldToScreenPoint(col ? col.bounds.center : go.transform.position);
    }

    /// <summary>Presses at from, moves to to in ten frames, holds there for seconds, and releases.</summary>
    public static void Press(Vector2 from, Vector2 to, float seconds)
    {
        EngineHost.PointerDown(from);
        EngineHost.Step();
        // A click with from equal to to and no hold skips the moves: down, Step, up, Step.
        // Otherwise each move covers i/10 of the way, so i=5 is halfway and i=10 lands exactly on
        // to.
        if (from != to || seconds > 0)
        {
            for (int i = 1; i <= 10; i++)
            {
                EngineHost.PointerMove(from + (to - from) * (i / 10f));
                EngineHost.Step();
            }
            EngineHost.Run(seconds);
        }
        EngineHost.PointerUp();
        EngineHost.Step();
    }

    /// <summary>
    /// Presses at, then a second finger beside it; moves the two about their middle in ten frames so
    /// that their distance grows by pixels and their line turns by degrees; then lifts both.
    /// </summary>
    public static void Pinch(Vector2 at, float pixels, float degrees)
    {
        // The starting gap is at least 100 pixels, and pinching in starts wider so that it ends at
        // 100: pixels -60 starts at 160 and ends at 100, while pixels 50 starts at 100 and ends at
        // 150.
        float start = Math.Max(100, 100 - pixels);
        // middle lies half the starting gap left of at, so at i=0 the first finger is exactly on
        // at and the second is a full gap to its left.
        var middle = at - new Vector2(start / 2, 0);
        EngineHost.PointerDown(at);
        EngineHost.Step();
        var half = Vector2.zero;
        // Counting from 0 to 10 makes eleven frames, the first at the starting gap and angle, the
        // last at the full added distance and turn.
        for (int i = 0; i <= 10; i++)
        {
            float angle = degrees * Mathf.Deg2Rad * i / 10f;
            half = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * ((start + pixels * i / 10f) / 2);
            EngineHost.PointerMove(middle + half);
            EngineHost.SecondFinger(middle - half, true);
            EngineHost.Step();
        }
        EngineHost.PointerUp();
        // half keeps its last loop value, so the second finger lifts where it last stood.
        EngineHost.SecondFinger(middle - half, false);
        EngineHost.Step();
        EngineHost.Step();
    }

    static string ListInputs()
    {
        var sb = new StringBuilder();
        // Lists enabled UI graphics that take raycasts and have a click or drag handler on
        // themselves or a parent, then every enabled 2D collider; a name can appear more than
        // once.
        foreach (var g in UnityEngine.Object.FindObjectsOfType<Graphic>().Where(g => g.raycastTarget && g.enabled))
        {
            if (g.GetComponentInParent<IPointerClickHandler>() != null || g.GetComponentInParent<IDragHandler>() != null)
            {
                sb.AppendLine("ui " + g.name);
            }
        }
        foreach (var c in UnityEngine.Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled))
        {
            sb.AppendLine("sprite " + c.name);
        }
        return sb.ToString();
    }

    static string Describe(string name)
    {
        var go = Find(name);
        if (go == null)
        {
            return "no active object named " + name + "\n";
        }
        var t = go.transform;
        var sb = new StringBuilder();
        // Position is in world space, while scale is local and rotation is the local z angle to
        // one decimal.
        sb.AppendFormat("{0}: active position={1} scale={2} rotation={3:F1}", name, t.position, t.localScale, t.localEulerAngles.z);
        var sr = go.GetComponent<SpriteRenderer>();
        var img = go.GetComponent<Image>();
        var raw = go.GetComponent<RawImage>();
        var text = go.GetComponent<Text>();
        var anim = go.GetComponent<Spine.Unity.SkeletonAnimation>();
        // Every component present adds its own fields, so an object with both an Image and a Text
        // prints both.
        if (sr)
        {
            sb.AppendFormat(" color={0} sprite={1}", sr.color, sr.sprite ? sr.sprite.name : "none");
        }
        if (img)
        {
            sb.AppendFormat(" color={0} sprite={1} fill={2:F2}", img.color, img.sprite ? img.sprite.name : "none", img.fillAmount);
        }
        if (raw)
        {
            sb.AppendFormat(" texture={0}", raw.texture ? raw.texture.name : "none");
        }
        if (text)
        {
            sb.AppendFormat(" text=\"{0}\"", text.text);
        }
        if (anim)
        {
            sb.AppendFormat(" animation={0}", anim.AnimationName);
        }
        var toggle = go.GetComponent<Toggle>();
        if (toggle)
        {
            sb.AppendFormat(" isOn={0}", toggle.isOn);
        }
        return sb.AppendLine().ToString();
    }
}
