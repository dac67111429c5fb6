using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A playable page: its five steps, its particles, the unlock hooks run when a product is bought,
/// the opening scene lock and the praise voices.
/// </summary>
public abstract class GamePageManager : BasePageManager
{
    public static GamePageManager gamePageInstance;

    public bool STEP_1;
    public bool STEP_2;
    public bool STEP_3;
    public bool STEP_4;
    public bool STEP_5;

    [Space]
    public ParticleSystem levelfinishParticle;
    public ParticleSystem quanpingParticle;
    public ParticleSystem quanpingsmallParticle;
    public ParticleSystem togetherParticle;
    public ParticleSystem replaceParticle;

    private string[] m_Sounds;

    /// <summary>
    /// Praise voices not played yet in this round.
    /// </summary>
    private List<string> m_SoundsLeft = new List<string>();

    private static System.Random m_Random = new System.Random();

    protected override IEnumerator Start()
    {
        gamePageInstance = this;
        yield return base.Start();
    }

    /// <summary>
    /// Run when Full_Content is bought (by IapPopUp through SendMessage).
    /// </summary>
    protected virtual void OnUnlockContents()
    {
    }

    /// <summary>
    /// Run when Full_Level is bought (by IapPopUp through SendMessage).
    /// </summary>
    protected virtual void OnUnlockLevels()
    {
    }

    /// <summary>
    /// Covers the page with the level's lock picture, opens it, then calls onOpened.
    /// </summary>
    public void ShowSceneLock(string level, Action onOpened)
    {
        StartCoroutine(SceneLock(level, onOpened));
    }

    private IEnumerator SceneLock(string level, Action onOpened)
    {
        Image cover = new GameObject("SceneLock").AddComponent<Image>();
        cover.transform.SetParent(GameObject.Find("Canvas").transform, false);
        cover.transform.SetAsLastSibling();
        cover.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        cover.color = new Color(0f, 0f, 0f, 0.6f);
        Image lockImage = new GameObject("Lock").AddComponent<Image>();
        lockImage.transform.SetParent(cover.transform, false);
        lockImage.rectTransform.sizeDelta = new Vector2(300f, 300f);
        WWW www = new WWW(FileUtil.streamingAssetPath + level + "/lock.png");
        yield return www;
        Texture2D tex = www.textureNonReadable;
        lockImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        www.Dispose();
        yield return lockImage.transform.DOScale(1.3f, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        lockImage.DOFade(0f, 0.5f);
        yield return cover.DOFade(0f, 0.5f).WaitForCompletion();
        Destroy(lockImage.sprite);
        Destroy(tex);
        Destroy(cover.gameObject);
        onOpened();
    }

    /// <summary>
    /// Sets the praise voices; the same list again keeps the current round.
    /// </summary>
    public void SetSounds(params string[] sounds)
    {
        if (m_Sounds == null || !m_Sounds.SequenceEqual(sounds))
        {
            m_Sounds = sounds;
            m_SoundsLeft.Clear();
        }
    }

    /// <summary>
    /// Plays a random praise voice; none repeats until all have played.
    /// </summary>
    public void PlayRandomSound()
    {
        if (m_SoundsLeft.Count == 0)
        {
            m_SoundsLeft.AddRange(m_Sounds);
        }
        int i = m_Random.Next(m_SoundsLeft.Count);
        AudioManager.Instance.PlaySoundEffect(m_SoundsLeft[i]);
        m_SoundsLeft.RemoveAt(i);
    }

    public void ResetSoundRandCount()
    {
        m_SoundsLeft.Clear();
    }
}
