/*
 * Holds the spa page's toolbar and top buttons and animates them in and out with DOTween. ShowUI
 * must be started as a coroutine: it blocks input while the bar and its tools slide in, then drops
 * the top buttons. HideFirstBar, HideBtns and ShowProgressChangeAnim are separate calls for later
 * moments, and UnlockLevels unlocks the bar's Full_Level tools after that purchase.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

/// <summary>
/// The spa toolbar (firstBar, the five tools) and the top buttons; firstBar stays hidden until
/// ShowUI.
/// </summary>
public class SpaPageUIController : MonoBehaviour {
    public RectTransform btnHome;
    public RectTransform btnStore;
    public RectTransform btnMoregame;
    public RectTransform btnProgress;
    public RectTransform firstBar;

    private void Awake()
    {
        firstBar.gameObject.SetActive(false);
    }

    public void Init()
    {
    }

    public void UnlockLevels()
    {
        // Passing true includes inactive tools, so tools hidden at the moment still unlock; only
        // those sold as Full_Level are touched.
        foreach (var i in firstBar.GetComponentsInChildren<BaseTool>(true))
        {
            if (i.iapShopType == IapPopUp.IapShopType.Full_Level)
            {
                i.Unlock();
            }
        }
    }

    /// <summary>
    /// As FreshenupUIController.ShowUI: children 1 to 6 slide in after the bar, then the top buttons.
    /// </summary>
    public IEnumerator ShowUI()
    {
        BlockLayer.Show("BlockLayer2");
        firstBar.gameObject.SetActive(true);
        // Child 0 stays put; children 1 to 6 are pushed 200 left so they can slide back after the
        // bar lands. With four children, only 1 to 3 move.
        for (int i = 1; i < firstBar.childCount && i < 7; i++)
        {
            RectTransform item = firstBar.GetChild(i) as RectTransform;
            Vector2 pp = item.anchoredPosition;
            pp.x -= 200f;
            item.anchoredPosition = pp;
        }
        yield return new WaitForSeconds(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        yield return firstBar.DOAnchorPosX(85f, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.05f);
        for (int i = 1; i < firstBar.childCount && i < 7; i++)
        {
            RectTransform item = firstBar.GetChild(i) as RectTransform;
            // Each child returns by exactly the 200 taken off, 0.1 s apart, so six tools take
            // about 0.6 s.
            item.DOAnchorPosX(item.anchoredPosition.x + 200f, 0.25f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
        }
        // Input is released before the top buttons come in, not after them.
        BlockLayer.Remove();

        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // Store, home and more-games drop 0.1 s apart, and the progress button follows at 0.5 s,
        // each with a sound timed to its start.
        btnStore.DOAnchorPosY(-60f, 0.2f).SetEase(Ease.OutBack);
        btnHome.DOAnchorPosY(-60f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-170f, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f);
        btnProgress.DOAnchorPosX(-88, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.5f);
    }

    public void HideFirstBar()
    {
        // Kills any slide still running so two tweens don't fight over the bar's position.
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90f, 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
    }

    public void HideBtns()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The buttons are scaled to zero rather than deactivated, so their objects stay active.
        btnProgress.DOScale(Vector3.zero, 0.2f);
        btnStore.DOScale(Vector3.zero, 0.2f);
        btnMoregame.DOScale(Vector3.zero, 0.2f);
        btnHome.DOScale(Vector3.zero, 0.2f);
    }

    public void ShowProgressChangeAnim()
    {
        // Killing a spin still running lets repeated calls restart it; the rotation is reset to
        // identity at the end so it starts from zero next time.
        btnProgress.DOKill();
        btnProgress.DOLocalRotate(new Vector3(0f, 0f, 360f), 1f, RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).OnComplete(() =>
        {
            btnProgress.localRotation = Quaternion.identity;
        });
    }
}
