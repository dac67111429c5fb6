/*
 * Plays the spa level's closing dialogue. Awake hides the skeleton, and preloading swaps a loaded
 * texture into a shared material while saving the old one. ShowAnim runs the timed lines and hands
 * off to SpaPageManager.ShowLevelComplete. OnClickSkip makes the same hand-off early, and
 * OnDisable puts the saved texture back.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SpaPageStoryController : BaseView {

    public Material storyMat;
    /// <summary>
    /// The material's texture before preloading, restored in OnDisable.
    /// </summary>
    Texture m_storyTex;

    public SkeletonAnimation anim;
    public TalkUIController talkUIController;
    public AudioClip bgm;
    public Transform btnSkip;

    private void Awake()
    {
        // Scaled to zero until ShowAnim has set the animation and a frame has ended.
        anim.transform.localScale = Vector3.zero;
    }
    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
        // Changing mainTexture affects the material itself, which is why the old texture is kept
        // for OnDisable.
        if (storyMat) {
            m_storyTex = storyMat.mainTexture;
            storyMat.mainTexture = loadedTexture2D["Level6/LV6.png"];
        }
    }
    /// <summary>
    /// Timed dialogue from the story start. The skip button appears at 2 s, and the sequence ends
    /// with the next button.
    /// </summary>
    public IEnumerator ShowAnim()
    {
        anim.AnimationName = "animation";
        yield return new WaitForEndOfFrame();
        anim.transform.localScale = Vector3.one;
        talkUIController.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        btnSkip.DOScale(Vector3.one, .7f).SetEase(Ease.OutBack);
        talkUIController.ShowLeft("dialog/dialogue6-1.png", "lv6/zac3",true);
        yield return new WaitForSeconds(3f);
        talkUIController.ShowRight("dialog/dialogue6-2.png", "lv6/bella6",true);
        yield return new WaitForSeconds(5f);
        talkUIController.Hide();
        yield return new WaitForSeconds(2f);
        talkUIController.ShowLeft("dialog/dialogue6-3.png", "lv6/zac4",true);
        yield return new WaitForSeconds(7f);
        talkUIController.Hide();
        talkUIController.ShowRight("dialog/dialogue6-4.png", "lv6/bella7",true);
        yield return new WaitForSeconds(8f);
        talkUIController.ShowLeft("dialog/dialogue6-5.png", "lv6/zac5",true);
        yield return new WaitForSeconds(2.5f);
        talkUIController.Hide();
        yield return new WaitForSeconds(4.5f);
        AudioManager.Instance.PlaySoundEffect("lv6/Ice_Cracking");
        yield return new WaitForSeconds(.3f);
        talkUIController.ShowRight("dialog/dialogue6-6.png", "lv6/bella8",true);
        yield return new WaitForSeconds(4.5f);
        talkUIController.Hide();
        yield return new WaitForSeconds(4);
        talkUIController.ShowLeft("dialog/dialogue6-7.png", "lv6/zac6",true);
        yield return new WaitForSeconds(2.5f);
        talkUIController.ShowRight("dialog/dialogue6-8.png", "lv6/bella9",true);
        yield return new WaitForSeconds(4f);
        talkUIController.ShowLeft("dialog/dialogue6-9.png", "lv6/zac7",true);
        yield return new WaitForSeconds(6.5f);
        talkUIController.ShowRight("dialog/dialogue6-10.png", "lv6/bella10",true);
        yield return new WaitForSeconds(1.5f);
        talkUIController.ShowNextBtn();
        // Starts the finish on the manager, so it keeps running after this view's coroutines stop.
        talkUIController.onNext = () => {
            if (btnSkip)
                Destroy(btnSkip.gameObject);
            talkUIController.Hide();
            SpaPageManager.Instance.StartCoroutine(SpaPageManager.Instance.ShowLevelComplete());
        };
    }

    /// <summary>
    /// Ends the dialogue early. The button shrinks with raycasts off, so it can't be pressed twice.
    /// ShowAnim and the talk controller are stopped and the controller destroyed before the level
    /// finish starts.
    /// </summary>
    public void OnClickSkip()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnSkip.DOKill();
        btnSkip.GetComponent<Graphic>().raycastTarget = false;
        btnSkip.DOScale(Vector3.zero, .75f).SetEase(Ease.InBack).OnComplete(() => {
            Destroy(btnSkip.gameObject);
        });
        StopAllCoroutines();
        talkUIController.StopAllCoroutines();
        talkUIController.StopSound();
        Destroy(talkUIController.gameObject);
        SpaPageManager.Instance.StartCoroutine(SpaPageManager.Instance.ShowLevelComplete());
    }

    private void OnDisable()
    {
        // Restores only if a texture was saved and the material still exists.
        if (m_storyTex && storyMat)
            storyMat.mainTexture = m_storyTex;
    }
}
