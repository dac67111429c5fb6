using UnityEngine;

/// <summary>
/// The saved progress, in PlayerPrefs: the highest level open on the map, the current level and
/// the count of completed levels.
/// </summary>
public class UnlockManager
{
    public static UnlockManager instance = new UnlockManager();

    /// <summary>
    /// The current level, 1-based; saved by SaveCurrentlv, read back by Load.
    /// </summary>
    public static int currentLv = 1;

    /// <summary>
    /// Reads currentLv from the save; the start program calls it once the save is there.
    /// </summary>
    public static void Load()
    {
        currentLv = PlayerPrefs.GetInt("CurrentLv", 1);
    }

    public int GetUnlockMapLevel()
    {
        return PlayerPrefs.GetInt("UnlockMapLevel", 1);
    }

    public void SetMapLevel(int level)
    {
        PlayerPrefs.SetInt("UnlockMapLevel", level);
        PlayerPrefs.Save();
    }

    public void SaveLvCompleteCount()
    {
        PlayerPrefs.SetInt("LvCompleteCount", PlayerPrefs.GetInt("LvCompleteCount", 0) + 1);
        PlayerPrefs.Save();
    }

    public void SaveCurrentlv()
    {
        PlayerPrefs.SetInt("CurrentLv", currentLv);
        PlayerPrefs.Save();
    }
}
