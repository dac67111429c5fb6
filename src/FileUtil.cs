using UnityEngine;

/// <summary>
/// Paths of the game's files.
/// </summary>
public static class FileUtil
{
    /// <summary>
    /// The streaming-assets folder as a URL for WWW, ending in '/'.
    /// </summary>
    public static string streamingAssetPath
    {
        get { return "file://" + Application.streamingAssetsPath + "/"; }
    }
}
