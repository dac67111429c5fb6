using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level's storyboard: two pictures and a voice, closed by itself after a while.
/// </summary>
public class StoryBoardPopup : BasePopUp
{
    public Image bg;

    public Image board;

    public static StoryBoardPopup ShowStoyBoard(string bgPath, string boardPath, string voicePath, float seconds)
    {
        StoryBoardPopup popup = Show<StoryBoardPopup>("StoryBoardPopup");
        popup.StartCoroutine(popup.LoadSpriteAndReplace(bgPath, popup.bg));
        popup.StartCoroutine(popup.LoadSpriteAndReplace(boardPath, popup.board));
        AudioManager.Instance.PlaySoundEffect(voicePath);
        popup.Invoke("Close", seconds);
        return popup;
    }
}
