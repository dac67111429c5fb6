/*
 * Shows a story's speech bubbles one voice at a time. ShowLeft and ShowRight both go through Show,
 * which can hide the opposite bubble, pops the chosen one in from zero scale, loads its picture in
 * a coroutine and swaps the playing voice for the new one. m_VoicePath is the state Show and
 * StopSound share, so the voice that gets stopped is always the last one Show started. Next hides
 * its button and hands control back through onNext.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Speech bubbles of a story: left and right pictures with their voices, and a Next button that
/// runs onNext.
/// </summary>
public class TalkUIController : BaseView
{
    public Image left;

    public Image right;

    public GameObject btnNext;

    public Action onNext;

    /// <summary>
    /// Path of the last voice Show started. It is null before the first Show, when StopSound does
    /// nothing, and nothing here clears it afterwards.
    /// </summary>
    private string m_VoicePath;

    public void ShowLeft(string imagePath, string voicePath, bool hideOther = false)
    {
        Show(left, right, imagePath, voicePath, hideOther);
    }

    public void ShowRight(string imagePath, string voicePath, bool hideOther = false)
    {
        Show(right, left, imagePath, voicePath, hideOther);
    }

    private void Show(Image bubble, Image other, string imagePath, string voicePath, bool hideOther)
    {
        if (hideOther)
        {
            other.gameObject.SetActive(false);
        }
        bubble.gameObject.SetActive(true);
        bubble.transform.localScale = Vector3.zero;
        bubble.transform.DOScale(1f, 0.3f).SetEase(Ease.OutBack);
        StartCoroutine(LoadSpriteAndReplace(imagePath, bubble));
        // The old voice has to be stopped before m_VoicePath is overwritten, because StopSound can
        // find it only by that path.
        StopSound();
        m_VoicePath = voicePath;
        AudioManager.Instance.PlayMusic(voicePath, 1f, false, false);
    }

    public void Hide()
    {
        left.gameObject.SetActive(false);
        right.gameObject.SetActive(false);
    }

    public void ShowNextBtn()
    {
        btnNext.SetActive(true);
    }

    /// <summary>
    /// Wired to btnNext.
    /// </summary>
    public void Next()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnNext.SetActive(false);
        if (onNext != null)
        {
            onNext();
        }
    }

    public void StopSound()
    {
        if (m_VoicePath != null)
        {
            AudioManager.Instance.StopMusicByPath(m_VoicePath);
        }
    }
}
