using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The reward present at the end of a level: a tap opens it and the popup closes shortly after;
/// then OnComplete runs and, with autoMap, the map loads.
/// </summary>
public class PresentPopupController : BasePopUp
{
    public bool autoMap = true;

    public Action OnComplete;

    public Transform present;

    public GameObject presentOpened;

    /// <summary>
    /// Wired to the present's button.
    /// </summary>
    public void OpenPresent()
    {
        present.GetComponent<Graphic>().raycastTarget = false;
        present.DOScale(1.2f, 0.3f).SetEase(Ease.OutBack);
        presentOpened.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash");
        Invoke("Close", 1.5f);
    }

    protected override void OnClose()
    {
        base.OnClose();
        if (OnComplete != null)
        {
            OnComplete();
        }
        if (autoMap)
        {
            Loading.Create("MapPage");
        }
    }
}
