/*
 * Drives the decoration scene of a party level: it puts loaded sprites on scene renderers,
 * animates drag tools that clean rubbish or trace a floor route, restyles flowers and lights, and
 * plays the closing dialogue. Each tool callback runs a DOTween sequence while a block layer stops
 * input, then sends the tool back and continues through the drager's OnTweenOverAction event.
 * Finished tasks set a STEP flag on PartyDecoaManager.Instance and call its CheckLevelComplete,
 * guarded so the particles, check and sound fire only the first time. ShowAnim and OnClickSkip
 * both end by starting the manager's ShowLevelComplete.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class PartyDecoaViewController : BaseView {

    public Transform btnSkip;
    [Space]
    public SpriteRenderer bg;
    public SpriteRenderer bgUp;

    public SpriteRenderer rubbish1;
    public SpriteRenderer rubbish2;
    public SpriteRenderer rubbish3;
    /// <summary>
    /// Counts cleared rubbish pieces. It is only ever incremented, so the hand-off to
    /// OnRubbishToolBack happens once, on the third piece.
    /// </summary>
    private int m_RubbishCount = 0;

    public SpriteRenderer flower1;
    public SpriteRenderer flower2;

    /// <summary>
    /// Animators for the left and right round lights. ChangeLightColor enables them.
    /// </summary>
    public Animator lightLAnim;//左右原点光动画
    public Animator lightRAnim;
    public SpriteRenderer lightL;//左右原点光
    public SpriteRenderer lightR;

    public SpriteRenderer decoraLight1;//垂直小灯
    public SpriteRenderer decoraLight2;

    public SpriteRenderer bgColorSprite;
    public SpriteRenderer bgPaintSprite;

    public SkeletonAnimation anim;
    public TalkUIController talkController;
    public AudioClip storyBgMusic;

    /// <summary>
    /// Ten colors, indexed by ChangeLightColor. A button suffix of 1 selects the first entry.
    /// </summary>
    private Color32[] m_LightColors = {
         new Color32(0xed,0xff,0x47,0xff),
         new Color32(0xff,0x33,0x33,0xff),
         new Color32(0x33,0xff,0xee,0xff),
         new Color32(0xff,0x72,0x33,0xff),
         new Color32(0xff,0x33,0xf9,0xff),
         new Color32(0x4b,0x33,0xff,0xff),
         new Color32(0x8e,0x33,0xff,0xff),
         new Color32(0x33,0xcc,0xff,0xff),
         new Color32(0xb9,0xff,0x33,0xff),
         new Color32(0xff,0x33,0xd8,0xff),
    };

    /// <summary>
    /// Expects these sprites to be in BasePageManager.loadedSprite under these keys before it runs.
    /// </summary>
    public void Init() {
        bg.sprite = BasePageManager.loadedSprite["Level5/bg.jpg"];
        bgUp.sprite = BasePageManager.loadedSprite["Level5/BgUp.png"];
        rubbish1.sprite = BasePageManager.loadedSprite["Level5/Rubbish_1.png"];
        rubbish2.sprite = BasePageManager.loadedSprite["Level5/Rubbish_2.png"];
        rubbish3.sprite = BasePageManager.loadedSprite["Level5/Rubbish_3.png"];
    }

    /// <summary>
    /// Runs when the cleaning tool touches a rubbish collider. Input on the tool is cut, the tool
    /// moves onto the rubbish and rocks three times, and the rubbish slides out near the end. The
    /// completion callback then frees the rubbish and returns the tool.
    /// </summary>
    public void OnTool1HoverRubbish(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        // Adding the drag offset lands the tool's grab point on the rubbish, plus a small up-right
        // nudge.
        Vector3 offset = tool.drager.orginToTriggerOffset;
        Transform target = tool.drager.dragTarget;
        // Total length is 0.2 s for the move plus six 0.2 s rotations, which gives 1.4 s.
        Sequence seq = DOTween.Sequence();
        seq.Append(target.DOMove(tool.currentCollider.transform.position + offset + new Vector3(.25f, .4f, 0), 0.2f));
        seq.AppendCallback(() => { AudioManager.Instance.PlaySoundEffect("lv5/blusher_use"); });
        seq.Append(target.DOLocalRotate(new Vector3(0, 0, 20), .2f));
        seq.Append(target.DOLocalRotate(new Vector3(0, 0, 0), .2f));
        seq.Append(target.DOLocalRotate(new Vector3(0, 0, 20), .2f));
        seq.Append(target.DOLocalRotate(new Vector3(0, 0, 0), .2f));
        seq.Append(target.DOLocalRotate(new Vector3(0, 0, 20), .2f));
        seq.Append(target.DOLocalRotate(new Vector3(0, 0, 0), .2f));
        seq.Play();
        tool.HideDraggingTip();
        target.GetComponentInChildren<ParticleSystem>().Play();
        SpriteRenderer sr = tool.currentCollider.GetComponent<SpriteRenderer>();
        // The delay is the sequence length minus 0.2. For 1.4 s, the 0.75 s slide starts at 1.2 s,
        // during the last rotation.
        sr.transform.DOLocalMoveX(-5.5f, .75f).SetDelay(seq.Duration(false) - .2f).SetEase(Ease.OutCubic);
        // Captured now because the collider is destroyed in the callback, which then places the
        // particle here.
        Vector3 rubbishPos = tool.currentCollider.transform.position;

        // Input stays blocked until the completion callback removes the layer.
        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() => {
            PartyDecoaManager.Instance.quanpingsmallParticle.transform.position = rubbishPos;
            PartyDecoaManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            target.GetComponentInChildren<ParticleSystem>().Stop();
            Destroy(tool.currentCollider.gameObject);
            tool.enabled = false;
            //RubbishBack
            tool.SetDragEnable(true);
            tool.enabled = true;
            tool.drager.BackPosition();
            m_RubbishCount++;
            // Only the third piece hooks the return event. Removing before adding keeps at most
            // one subscription.
            if (m_RubbishCount == 3) {
                tool.drager.OnTweenOverAction -= OnRubbishToolBack;
                tool.drager.OnTweenOverAction += OnRubbishToolBack;
            }
            BlockLayer.Remove();
            
            // The texture is destroyed first, while sr.sprite still references it, and then the
            // sprite itself.
            DestroyImmediate(sr.sprite.texture);
            DestroyImmediate(sr.sprite);
            Destroy(sr.gameObject);
        });
    }

    /// <summary>
    /// Unsubscribes itself so it runs once per hook. The cleaning step is marked done only if not
    /// already set.
    /// </summary>
    void OnRubbishToolBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnRubbishToolBack;
        if (!PartyDecoaManager.Instance.STEP_1) {
            PartyDecoaManager.Instance.STEP_1 = true;
            PartyDecoaManager.Instance.quanpingParticle.Play();
            PartyDecoaManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }

    /// <summary>
    /// Moves the tool through the first four children of the touched collider, in child order, at
    /// 0.4 s each (1.6 s total). The collider must have at least four children.
    /// </summary>
    public void OnTool4Hover(CollisionTriggerTool tool)
    {
        tool.SetDragEnable(false);
        tool.enabled = false;
        Sequence seq = DOTween.Sequence();
        Transform currentCollider = tool.currentCollider.transform;
        seq.Append(tool.drager.dragTarget.DOMove(currentCollider.GetChild(0).position, .4f));
        seq.Append(tool.drager.dragTarget.DOMove(currentCollider.GetChild(1).position, .4f));
        seq.Append(tool.drager.dragTarget.DOMove(currentCollider.GetChild(2).position, .4f));
        seq.Append(tool.drager.dragTarget.DOMove(currentCollider.GetChild(3).position, .4f));
        seq.Play();

        // Unlike the rubbish tool, the layer is not removed on completion. OnTool4Callback removes
        // it once the tool is back.
        BlockLayer.Show("BlockLayer2");
        seq.OnComplete(() => {
            tool.drager.OnTweenOverAction -= OnTool4Callback;
            tool.drager.OnTweenOverAction += OnTool4Callback;
            tool.drager.BackPosition();
            tool.SetDragEnable(true);
            tool.enabled = true;
        });
    }
    /// <summary>
    /// Runs once per hook, then opens the floor-paint popup anchored to the drager.
    /// </summary>
    void OnTool4Callback(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnTool4Callback;
        BlockLayer.Remove();
        BasePopUp.Show<FloorPaintPopupController>("FloorPaintPopup", drager.transform);
    }

    /// <summary>
    /// Takes the text after the last underscore of the clicked object's name; a name ending in _9
    /// gives "9". With no underscore, LastIndexOf returns -1 and the whole name is used.
    /// </summary>
    public void ChangeFlower(GameObject go)
    {
        string idxStr = go.name.Substring(go.name.LastIndexOf("_") + 1);
        // Style 9 sits higher, at local y 3.45. Every other style uses 1.4. Only y changes on both
        // flowers.
        if (idxStr == "9") {
            Vector3 pos = flower1.transform.localPosition;
            pos.y = 3.45f;
            flower1.transform.localPosition = pos;
            pos = flower2.transform.localPosition;
            pos.y = 3.45f;
            flower2.transform.localPosition = pos;
        } else {
            Vector3 pos = flower1.transform.localPosition;
            pos.y = 1.4f;
            flower1.transform.localPosition = pos;
            pos = flower2.transform.localPosition;
            pos.y = 1.4f;
            flower2.transform.localPosition = pos;
        }
        string path = "Level5/flowers/Style_5_" + idxStr + ".png";
        // Only flower1 is loaded. The callback copies its sprite to flower2, so both show the same
        // style.
        StartCoroutine(LoadSpriteAndReplace(path, flower1, (obj) => {
            flower2.sprite = flower1.sprite;
        }));

        GamePageManager.gamePageInstance.SetSounds("lv5/satisfying", "lv5/great", "lv5/lovely");
        GamePageManager.gamePageInstance.PlayRandomSound();
        flower1.GetComponentInChildren<ParticleSystem>().Play();
        flower2.GetComponentInChildren<ParticleSystem>().Play();
    }

    /// <summary>
    /// The suffix must parse as 1 to 10. For example, a name ending in _3 picks m_LightColors[2].
    /// </summary>
    public void ChangeLightColor(GameObject go)
    {
        string idxStr = go.name.Substring(go.name.LastIndexOf("_") + 1);

        lightL.color = m_LightColors[int.Parse(idxStr) - 1];
        lightR.color = lightL.color;
        
        GamePageManager.gamePageInstance.SetSounds("lv5/perfect", "lv5/lovely", "lv5/satisfying");
        GamePageManager.gamePageInstance.PlayRandomSound();
        // The light's particle effect sits under lightL's grandparent.
        lightL.transform.parent.parent.GetComponentInChildren<ParticleSystem>().Play();
        lightLAnim.enabled = true;
        lightRAnim.enabled = true;
    }

    /// <summary>
    /// Loads a pair of sprites from one index; index "2" loads 2_0.png into decoraLight1 and
    /// 2_1.png into decoraLight2. The first call also completes step 3.
    /// </summary>
    public void ChangeDecoraLight(string index)
    {
        string path = "Level5/decoalight/scene/" + index + "_0.png";
        StartCoroutine(LoadSpriteAndReplace(path, decoraLight1));
        path = "Level5/decoalight/scene/" + index + "_1.png";
        StartCoroutine(LoadSpriteAndReplace(path, decoraLight2));
        if (!PartyDecoaManager.Instance.STEP_3)
        {
            PartyDecoaManager.Instance.STEP_3 = true;
            PartyDecoaManager.Instance.quanpingParticle.Play();
            PartyDecoaManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
        
        GamePageManager.gamePageInstance.SetSounds("lv5/perfect", "lv5/lovely", "lv5/satisfying");
        GamePageManager.gamePageInstance.PlayRandomSound();
        decoraLight1.GetComponentInChildren<ParticleSystem>().Play();
    }

    /// <summary>
    /// Takes ownership of tex. The previous paint sprite and its texture are destroyed before the
    /// new one replaces them, so the next call frees this one.
    /// </summary>
    public void ShowFloorPaint(Color bgColor, Texture2D tex)
    {
        AudioManager.Instance.PlaySoundEffect("lv5/trendystyle");
        if (bgPaintSprite) {
            if (bgPaintSprite.sprite) {
                DestroyImmediate(bgPaintSprite.sprite.texture);
                DestroyImmediate(bgPaintSprite.sprite);
            }
            // The sprite covers the whole texture with a centered pivot.
            bgPaintSprite.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * .5f);
            // Scales against a 768×1136 reference and then stretches. On a 1536×2272 screen both
            // ratios are 0.5, giving a scale of 0.715 by 0.475.
            float scaleX = 768f / Screen.width;
            float scaleY = 1136f / Screen.height;
            scaleX *= 1.43f;
            scaleY *= .95f;
            bgPaintSprite.transform.localScale = new Vector3(scaleX, scaleY, 1);
        }
        if (bgColorSprite) {
            bgColorSprite.color = bgColor;
            bgColorSprite.GetComponentInChildren<ParticleSystem>().Play();
        }
        // Completes step 4 only on the first paint.
        if (!PartyDecoaManager.Instance.STEP_4)
        {
            PartyDecoaManager.Instance.quanpingParticle.Play();
            PartyDecoaManager.Instance.STEP_4 = true;
            PartyDecoaManager.Instance.CheckLevelComplete();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        }
    }

    /// <summary>
    /// Timed dialogue sequence. The skeleton animation starts after the frame ends, and the skip
    /// button grows in at 4.5 s. Lines alternate sides, and the sequence ends by showing the next
    /// button.
    /// </summary>
    public IEnumerator ShowAnim()
    {
        AudioManager.Instance.PlayBgMusic(storyBgMusic);
        talkController.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        anim.AnimationName = "animation";

        yield return new WaitForSeconds(4.5f);
        btnSkip.DOScale(Vector3.one, .7f).SetEase(Ease.OutBack);
        talkController.ShowRight("dialog/dialogue5-1.png", "lv5/bella1");
        yield return new WaitForSeconds(3f);
        talkController.ShowLeft("dialog/dialogue5-2.png", "lv5/spencer3");
        yield return new WaitForSeconds(3f);
        talkController.ShowRight("dialog/dialogue5-3.png", "lv5/bella2");
        yield return new WaitForSeconds(5.5f);
        talkController.ShowLeft("dialog/dialogue5-4.png", "lv5/spencer4");
        yield return new WaitForSeconds(3f);
        talkController.ShowRight("dialog/dialogue5-5.png", "lv5/bella3");
        yield return new WaitForSeconds(2.5f);
        talkController.ShowLeft("dialog/dialogue5-6.png", "lv5/spencer5");
        yield return new WaitForSeconds(3f);
        talkController.Hide();
        yield return new WaitForSeconds(1.6f);
        talkController.ShowRight("dialog/dialogue5-7.png", "lv5/bella4");
        yield return new WaitForSeconds(3f);
        talkController.ShowLeft("dialog/dialogue5-8.png", "lv5/spencer6");
        yield return new WaitForSeconds(3.5f);
        talkController.ShowRight("dialog/dialogue5-9.png", "lv5/bella5");
        yield return new WaitForSeconds(5f);
        AudioManager.Instance.PlaySoundEffect("Lv5/spencer1");
        yield return new WaitForSeconds(2f);

        talkController.ShowNextBtn();
        // ShowLevelComplete runs on the manager, so stopping this view's coroutines does not stop
        // it.
        talkController.onNext = () => {
            // The skip button may already be gone, so it is checked before destroying.
            if (btnSkip)
                Destroy(btnSkip.gameObject);
            talkController.Hide();
            PartyDecoaManager.Instance.StartCoroutine(PartyDecoaManager.Instance.ShowLevelComplete());
        };
    }


    /// <summary>
    /// Ends the dialogue early. Tweens on the button are killed and raycasts disabled, so it can't
    /// be pressed again while it shrinks. ShowAnim and the talk controller are stopped and the
    /// controller destroyed before the level finish is started on the manager.
    /// </summary>
    public void OnClickSkip()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnSkip.DOKill();
        btnSkip.GetComponent<UnityEngine.UI.Graphic>().raycastTarget = false;
        btnSkip.DOScale(Vector3.zero, .75f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(btnSkip.gameObject);
        });
        StopAllCoroutines();
        talkController.StopAllCoroutines();
        talkController.StopSound();
        Destroy(talkController.gameObject);
        PartyDecoaManager.Instance.StartCoroutine(PartyDecoaManager.Instance.ShowLevelComplete());
    }
}
