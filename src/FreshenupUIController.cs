/*
 * Runs the UI layer of the freshen-up level: the first tool bar, the top and progress buttons, a
 * looping hand hint and the tool popups. Awake hides the bar until ShowUI slides it in, staggers
 * its children, and then drops in the buttons. The hand hint sequence is kept in a field so each
 * new hint, or a hide, kills the old loop first.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class FreshenupUIController : MonoBehaviour {
	public RectTransform btnHome;
	public RectTransform btnStore;
	public RectTransform btnMoregame;
	public RectTransform btnProgress;
	public RectTransform firstBar;
	public RectTransform handTip;
	Sequence m_HandTipQue;

	void Awake()
	{
		firstBar.gameObject.SetActive (false);
	}

	public void Init()
	{
	}

	public void UnlockLevels()
	{
		// Inactive children are included, so hidden tools unlock too.
		var tools = firstBar.GetComponentsInChildren<BaseTool>(true);
		foreach (var tool in tools) {
			if(tool.iapShopType == IapPopUp.IapShopType.Full_Level)
			{
				tool.Unlock();
			}
		}
	}

	#region 引导提示手
	public void HideHandTip()
	{
		m_HandTipQue.Kill ();
		handTip.gameObject.SetActive (false);
	}

	public void ShowHandTip(Vector3 startPos,Vector3 endPos,float duration)
	{
		m_HandTipQue.Kill ();
		handTip.gameObject.SetActive (true);
		// Reset to transparent before the new sequence starts, so that it fades in, also when an
		// earlier loop was killed partway.
		handTip.GetComponentInChildren<Image> ().color = new Color (1f, 1f, 1f, 0f);
		handTip.position = startPos;
		handTip.transform.SetAsLastSibling ();

		// Each cycle is a 0.2 s fade-in, the move, a 0.2 s fade-out and a 0.2 s pause; with a
		// duration of 1 it lasts 1.6 s, and it loops until killed.
		m_HandTipQue = DOTween.Sequence ();
		m_HandTipQue.Append (handTip.GetComponentInChildren<Image> ().DOFade (1f, 0.2f));
		m_HandTipQue.Append (handTip.DOMove (endPos, duration).SetEase(Ease.OutSine));
		m_HandTipQue.Append (handTip.GetComponentInChildren<Image> ().DOFade (0f, 0.2f));
		m_HandTipQue.AppendInterval (0.2f);
		m_HandTipQue.SetLoops (-1);
		m_HandTipQue.Play ();
	}
	#endregion

	public IEnumerator ShowUI()
	{
		BlockLayer.Show ("BlockLayer2");
		firstBar.gameObject.SetActive (true);
		// Only children 1 to 6 are offset; child 0 stays put. Each is pushed 200 units left so it
		// can slide back in later.
		for (int i = 1; i < firstBar.childCount && i < 7; i++) {
			var child = firstBar.GetChild (i) as RectTransform;
			Vector2 pos = child.anchoredPosition;
			pos.x -= 200;
			child.anchoredPosition = pos;
		}
		yield return new WaitForSeconds (0.4f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0f);
		// The coroutine waits for the bar to land before the children move.
		yield return firstBar.DOAnchorPosX (85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
		yield return new WaitForSeconds (0.05f);
		// The children slide back 0.1 s apart, so six of them take 0.6 s.
		for (int i = 1; i < firstBar.childCount && i < 7; i++) {
			var child = firstBar.GetChild (i) as RectTransform;
			child.DOAnchorPosX (child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
			yield return new WaitForSeconds (0.1f);
			AudioManager.Instance.PlaySoundEffect ("UI/button_common", 1f, 0f);
		}

		// Input is unblocked before the top buttons drop, so they animate while the page is
		// already usable.
		BlockLayer.Remove ();

		yield return new WaitForSeconds (0.25f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0f);
		// Staggered by delays of 0, 0.1 and 0.2 s, with the progress button following at 0.5 s.
		btnStore.DOAnchorPosY (-60, 0.2f).SetEase(Ease.OutBack);
		btnHome.DOAnchorPosY (-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
		btnMoregame.DOAnchorPosY (-170, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);

		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0.2f);
		btnProgress.DOAnchorPosX (-88, 0.2f).SetEase(Ease.OutBack).SetDelay(0.5f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0.5f);
	}

	public void HideFirstBar ()
	{
		firstBar.DOKill ();
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0f);
		// The bar is deactivated only once it has slid off to -90.
		firstBar.DOAnchorPosX (-90, 0.4f).SetEase(Ease.InBack).OnComplete(()=> {
			firstBar.gameObject.SetActive(false);
		});
	}

	public void ShowRosePopup(Transform btn)
	{
		BasePopUp.Show<FreshenupRosePopupController> ("FreshenupRosePopup", btn);
	}

	public void ShowDeodorantPopup(Transform btn)
	{
		BasePopUp.Show<FreshenDeodorantPopController> ("DeodorantPopup",btn);
	}

	public void ShowChecklistPopup(Transform btn)
	{
		BasePopUp.Show<CheckListPopup> ("FreshenupCheckListPopup", btn);
	}

	public void ShowProgressChangeAnim ()
	{
		// Killing first lets a new call restart the spin instead of stacking on a running one;
		// FastBeyond360 makes it a full turn, and rotation is reset to identity at the end.
		btnProgress.DOKill ();
		btnProgress.DOLocalRotate(new Vector3(0,0,360),1f,RotateMode.FastBeyond360).SetEase(Ease.InOutQuart).OnComplete (()=>{
			btnProgress.localRotation = Quaternion.identity;
		});
	}

	public void ShowTiePopup(Transform btn)
	{
		BasePopUp.Show<FreshTiePopupController>("TiePopUp", btn);
	}

	public void DeodorantComplete()
	{
		// Child 7 replaces child 3; it lies outside the 1 to 6 range that ShowUI slides, and the
		// hint then runs from it to a fixed world point.
		firstBar.GetChild (3).gameObject.SetActive (false);
		firstBar.GetChild (7).gameObject.SetActive (true);
		this.ShowHandTip (firstBar.GetChild (7).position, new Vector3(0.2f, 1.3f, 0f),1f);
	}
}
