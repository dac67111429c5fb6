/*
 * Plays a three-page story. Each page loads its picture from streaming assets into that page's
 * material, starts its Spine animation, music and captions, and after fixed waits starts the next
 * page; the last page ends by loading the map page. m_Step holds the page in progress, and the
 * guards on it in ShowPage2 and ShowPage3 keep a page from starting twice when both the timer and
 * Skip reach it. Only one page picture is kept in m_currTex, and each new page destroys the one
 * before it along with the previous page object. Init saves the materials' own textures so
 * OnDisable can put them back.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StoryPageManager : GamePageManager
{
    [Space]
    public Transform gameView;

    public Text txtInfo;

    public RawImage txtTop;

    public Spine.Unity.SkeletonAnimation page1;

    public Spine.Unity.SkeletonAnimation page2;

    public Spine.Unity.SkeletonAnimation page3;

    public Material page1Mat;

    public Material page2Mat;

    public Material page3Mat;

    public Image btnSkip;

    /// <summary>
    /// The materials' own textures, saved in Init and restored in OnDisable.
    /// </summary>
    private Texture m_page1Tex;

    private Texture m_page2Tex;

    private Texture m_page3Tex;

    /// <summary>
    /// The single page picture loaded at runtime, destroyed on each page change and in OnDestroy.
    /// </summary>
    private Texture m_currTex;

    /// <summary>
    /// 1, 2 or 3 for the page in progress.
    /// </summary>
    private int m_Step = 1;

    /// <summary>
    /// The page the skip button was pressed on, compared in Skip after its delay.
    /// </summary>
    private int m_SkipStep;

    protected override void Init()
    {
        m_page1Tex = page1Mat.mainTexture;
        m_page2Tex = page2Mat.mainTexture;
        m_page3Tex = page3Mat.mainTexture;

        // Hidden until a page calls ShowSkip.
        btnSkip.transform.localScale = Vector3.zero;
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_noncore_storypicture", false);
        StartCoroutine(ShowPage1());
    }

    private IEnumerator ShowPage1()
    {
        m_Step = 1;

        AudioManager.Instance.PlaySoundEffect("Story/femalepreviously");
        AudioManager.Instance.PlayMusic("UI/Type", 1, true);
        txtInfo.DOText("Previously on Secret High...", 1.8f).SetDelay(0.4f).OnComplete(() =>
        {
            AudioManager.Instance.StopMusicByPath("UI/Type");
        });
        // Leaves time for the 0.4 s delay and the 1.8 s of typing before the text is cleared.
        yield return new WaitForSeconds(3f);

        // Kills the typing tween in case it is still running, so it can't write text back.
        txtInfo.DOKill();
        txtInfo.text = string.Empty;
        txtInfo.gameObject.SetActive(false);

        WWW www = new WWW(FileUtil.streamingAssetPath + "StoryPage/page1.png");
        yield return www;
        m_currTex = www.textureNonReadable;
        page1Mat.mainTexture = m_currTex;
        www.Dispose();
        page1.transform.localScale = Vector3.one;
        page1.AnimationName = "animation";

        StartCoroutine(LoadSpriteAndReplace("StoryPage/Page1/script1.png", txtTop, obj =>
        {
            txtTop.gameObject.SetActive(true);
            txtTop.SetNativeSize();
        }));
        // Page 1 runs about 19 s after its picture loads: 6 s before the music and skip button,
        // then 13 s more.
        yield return new WaitForSeconds(6f);
        AudioManager.Instance.PlayMusic("Story/story1", 1f, false, false);

        ShowSkip();

        yield return new WaitForSeconds(13f);

        // Started as its own coroutine so it keeps running after this one ends; StopAllCoroutines
        // in Skip stops it too.
        StartCoroutine(ShowPage2());
    }

    private void ShowSkip()
    {
        btnSkip.gameObject.SetActive(true);
        btnSkip.transform.DOKill();
        // The button can't be clicked while it pops in; once the pop-in completes it becomes
        // clickable and pulses between 1 and 1.2 endlessly.
        btnSkip.raycastTarget = false;
        btnSkip.transform.localScale = Vector3.zero;
        btnSkip.transform.DOScale(1f, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            btnSkip.transform.DOScale(1.2f, 1.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            btnSkip.raycastTarget = true;
        });
    }

    private void HideSkipAndText()
    {
        // Stops the endless pulse, which would otherwise keep running on the hidden button.
        btnSkip.transform.DOKill();
        btnSkip.transform.localScale = Vector3.zero;
        btnSkip.gameObject.SetActive(false);
        txtTop.gameObject.SetActive(false);
    }

    private IEnumerator ShowPage2()
    {
        // With this guard, a second start of the page, one from the timer and one from Skip, does
        // nothing.
        if (m_Step < 2)
        {
            m_Step = 2;

            AudioManager.Instance.StopMusicByPath("Story/story1");

            HideSkipAndText();

            WWW www = new WWW(FileUtil.streamingAssetPath + "StoryPage/page2.png");
            yield return www;
            if (m_currTex)
            {
                // The old picture is freed only after the new one has loaded, so the previous page
                // stays on screen during the load.
                DestroyImmediate(m_currTex);
            }
            m_currTex = www.textureNonReadable;
            page2Mat.mainTexture = m_currTex;
            www.Dispose();
            page2.transform.localScale = Vector3.one;
            page2.AnimationName = "animation";

            if (page1)
            {
                // The previous page object is removed once the new page is shown; the check covers
                // it having been destroyed already.
                DestroyImmediate(page1.gameObject);
            }

            StartCoroutine(LoadSpriteAndReplace("StoryPage/Page2/script2_1.png", txtTop, obj =>
            {
                txtTop.gameObject.SetActive(true);
                txtTop.SetNativeSize();
            }));
            AudioManager.Instance.PlayMusic("Story/story2", 1f, false, false);
            yield return new WaitForSeconds(0.5f);
            ShowSkip();

            // The second caption replaces the first after 7 s, and page 3 starts 7.5 s after that.
            yield return new WaitForSeconds(7f);
            StartCoroutine(LoadSpriteAndReplace("StoryPage/Page2/script2_2.png", txtTop, obj =>
            {
                txtTop.gameObject.SetActive(true);
                txtTop.SetNativeSize();
            }));
            yield return new WaitForSeconds(7.5f);
            StartCoroutine(ShowPage3());
        }
    }

    private IEnumerator ShowPage3()
    {
        if (m_Step < 3)
        {
            m_Step = 3;

            AudioManager.Instance.StopMusicByPath("Story/story2");

            HideSkipAndText();

            WWW www = new WWW(FileUtil.streamingAssetPath + "StoryPage/page3.png");
            yield return www;
            if (m_currTex)
            {
                DestroyImmediate(m_currTex);
            }
            m_currTex = www.textureNonReadable;
            page3Mat.mainTexture = m_currTex;
            www.Dispose();
            page3.transform.localScale = Vector3.one;
            page3.AnimationName = "animation";

            if (page2)
            {
                DestroyImmediate(page2.gameObject);
            }

            StartCoroutine(LoadSpriteAndReplace("StoryPage/Page3/script3_1.png", txtTop, obj =>
            {
                txtTop.gameObject.SetActive(true);
                txtTop.SetNativeSize();
            }));
            AudioManager.Instance.PlayMusic("Story/story3", 1f, false, false);
            yield return new WaitForSeconds(0.5f);
            ShowSkip();

            yield return new WaitForSeconds(7f);
            StartCoroutine(LoadSpriteAndReplace("StoryPage/Page3/script3_2.png", txtTop, obj =>
            {
                txtTop.gameObject.SetActive(true);
                txtTop.SetNativeSize();
            }));
            yield return new WaitForSeconds(9);
            // Page 3 ends about 16.5 s after its picture loads.
            Loading.Create("MapPage", 0f);
        }
    }

    public void OnClickSkip()
    {
        // Blocks further presses until ShowSkip makes the button clickable again.
        btnSkip.raycastTarget = false;
        m_SkipStep = m_Step;
        // Skip runs 0.6 s later; m_SkipStep records which page the press was for.
        Invoke("Skip", 0.6f);
    }

    private void Skip()
    {
        // A page that started during the delay is not skipped.
        if (m_SkipStep != m_Step)
        {
            return;
        }

        if (m_Step == 1)
        {
            // Also stops the timed chain and any pending caption loads, so the old page can't
            // start the next page again or swap captions later.
            StopAllCoroutines();
            StartCoroutine(ShowPage2());
        }
        else if (m_Step == 2)
        {
            StopAllCoroutines();
            StartCoroutine(ShowPage3());
        }
        else
        {
            // On the last page, all three story tracks are stopped before the map loads.
            AudioManager.Instance.StopMusicByPath("Story/story1");
            AudioManager.Instance.StopMusicByPath("Story/story2");
            AudioManager.Instance.StopMusicByPath("Story/story3");
            Loading.Create("MapPage", 0f);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Frees the runtime textures: the last page picture and the last caption.
        if (m_currTex)
        {
            DestroyImmediate(m_currTex);
        }

        if (txtTop && txtTop.texture)
        {
            DestroyImmediate(txtTop.texture);
        }
    }

    void OnDisable()
    {
        // Puts the materials' own textures back so runtime-loaded pictures don't stay assigned to
        // them.
        if (m_page1Tex && page1Mat)
        {
            page1Mat.mainTexture = m_page1Tex;
        }

        if (m_page2Tex && page2Mat)
        {
            page2Mat.mainTexture = m_page2Tex;
        }

        if (m_page3Tex && page3Mat)
        {
            page3Mat.mainTexture = m_page3Tex;
        }
    }

    /// <summary>
    /// Loads an image from streaming assets into sr, destroying sr's previous texture first. It
    /// then passes the new texture, or null on a load error, to callBack.
    /// </summary>
    protected IEnumerator LoadSpriteAndReplace(string url, RawImage sr, System.Action<Texture2D> callBack = null)
    {
        var www = new WWW(FileUtil.streamingAssetPath + url);
        yield return www;
        if (www.isDone)
        {
            if (sr && sr.texture)
            {
                DestroyImmediate(sr.texture, false);
            }

            // An error that is null or empty counts as success.
            if (www.error == null || www.error.Length == 0)
            {
                var tex = www.textureNonReadable;
                // Clamp keeps edge pixels from sampling the opposite side of the image.
                tex.wrapMode = TextureWrapMode.Clamp;
                sr.texture = tex;
                tex.name = url;

                if (callBack != null)
                {
                    callBack(tex);
                }
            }
            else
            {
                if (callBack != null)
                {
                    callBack(null);
                }
            }
        }
        // Disposed whether or not the load succeeded.
        www.Dispose();
    }
}
