using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// The repair toolbars: the first bar holds the five tools, the second bar the car colours; closing
/// the second bar ends the level.
/// </summary>
public class CarRepairUIController : MonoBehaviour {
	public RectTransform btnHome;
	public RectTransform btnStore;
	public RectTransform btnMoregame;
	public RectTransform btnProgress;
	public RectTransform firstBar;
	public RectTransform secondBar;
	public RectTransform repairColorIcons;

	void Awake ()
	{
		firstBar.gameObject.SetActive (false);
		secondBar.gameObject.SetActive (false);
	}

	public void Init ()
	{
	}

	public void UnlockLevels ()
	{
		foreach (var i in firstBar.GetComponentsInChildren<BaseTool> (true)) {
			if (i.iapShopType == IapPopUp.IapShopType.Full_Level) {
				i.Unlock ();
			}
		}
	}

	public void UnlockDecoras ()
	{
		foreach (var i in repairColorIcons.GetComponentsInChildren<ToolIconButton> (true)) {
			i.Unlock (false);
		}
	}

	/// <summary>
	/// As FreshenupUIController.ShowUI: children 1 to 6 slide in after the bar, then the top buttons.
	/// </summary>
	public IEnumerator ShowUI ()
	{
		BlockLayer.Show ("BlockLayer2");
		firstBar.gameObject.SetActive (true);
		for (int i = 1; i < firstBar.childCount && i < 7; i++) {
			var child = firstBar.GetChild (i) as RectTransform;
			Vector2 pos = child.anchoredPosition;
			pos.x -= 200;
			child.anchoredPosition = pos;
		}
		yield return new WaitForSeconds (0.4f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0f);
		yield return firstBar.DOAnchorPosX (85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
		yield return new WaitForSeconds (0.05f);
		for (int i = 1; i < firstBar.childCount && i < 7; i++) {
			var child = firstBar.GetChild (i) as RectTransform;
			child.DOAnchorPosX (child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
			yield return new WaitForSeconds (0.1f);
			AudioManager.Instance.PlaySoundEffect ("UI/button_common", 1f, 0f);
		}
		BlockLayer.Remove ();

		yield return new WaitForSeconds (0.25f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0f);
		btnStore.DOAnchorPosY (-60, 0.2f).SetEase(Ease.OutBack);
		btnHome.DOAnchorPosY (-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
		btnMoregame.DOAnchorPosY (-170, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0.2f);
		btnProgress.DOAnchorPosX (-88, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0.5f);
	}

	public void ShowProgressChangeAnim ()
	{
		btnProgress.DOKill ();
		btnProgress.DOLocalRotate(new Vector3(0,0,360),1f,RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).OnComplete (()=>{
			btnProgress.localRotation = Quaternion.identity;
		});
	}

	/// <summary>
	/// The first bar leaves after 0.4 s and the second bar, showing bar, comes in at 1 s; input is
	/// blocked until it lands.
	/// </summary>
	public void ShowSecondBar (RectTransform bar)
	{
		BlockLayer.Show ("BlockLayer2");
		firstBar.DOKill ();
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0.3f);
		firstBar.DOAnchorPosX (-90, 0.4f).SetDelay(0.4f).SetEase(Ease.InBack).OnComplete(()=> {
			firstBar.gameObject.SetActive (false);
		});
		secondBar.gameObject.SetActive (true);
		bar.gameObject.SetActive (true);
		secondBar.DOKill ();
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0.9f);
		secondBar.DOAnchorPosX (85, 0.4f).SetDelay(1f).SetEase(Ease.OutBack).OnComplete(()=> {
			BlockLayer.Remove ();
		});
	}

	/// <summary>
	/// Wired to the second bar's done button: the bar leaves, then the level completes.
	/// </summary>
	public void HideSecondBar ()
	{
		BlockLayer.Show ("BlockLayer2");
		secondBar.DOKill ();
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0f);
		secondBar.DOAnchorPosX (-120, 0.4f).SetEase(Ease.InBack).OnComplete(()=> {
			secondBar.gameObject.SetActive (false);
			BlockLayer.Remove ();
			CarRepairManager.Instance.StartCoroutine (CarRepairManager.Instance.ShowLevelComplete ());
		});
	}
}
