using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Drives the level's bars: the first bar holds the tools, the second bar one icon set at a time
/// (the ring styles, then the decoration), plus the stone's progress bar and the guide hand.
/// </summary>
public class RingDesignUIController : MonoBehaviour {
	public RectTransform firstBar;
	public RectTransform secondBar;
	public RectTransform ringStyleIcons;
	public RectTransform decoraIcons;
	public ProgressBar proBar;
	public RectTransform handTip;

	private RectTransform m_Icons;

	public IEnumerator ShowUI ()
	{
		BlockLayer.Show ("BlockLayer2");
		firstBar.gameObject.SetActive (true);
		yield return new WaitForSeconds (0.4f);
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0f);
		yield return firstBar.DOAnchorPosX (85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
		BlockLayer.Remove ();
	}

	public void HideFirstBar ()
	{
		firstBar.DOKill ();
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0f);
		firstBar.DOAnchorPosX (-90, 0.4f).SetEase(Ease.InBack).OnComplete(()=> {
			firstBar.gameObject.SetActive(false);
		});
	}

	public void HideProgressBar ()
	{
		// Keeps the full bar in view for a moment.
		proBar.transform.DOScale (0f, 0.3f).SetDelay (0.5f).OnComplete (()=> {
			proBar.gameObject.SetActive (false);
		});
	}

	public void ShowHandTip (Vector3 startPos, Vector3 endPos)
	{
		handTip.gameObject.SetActive (true);
		Image hand = handTip.GetComponentInChildren<Image> ();
		handTip.position = startPos;
		handTip.SetAsLastSibling ();

		// Loops until the hand is hidden.
		Sequence que = DOTween.Sequence ();
		que.Append (hand.DOFade (1f, 0.2f));
		que.Append (handTip.DOMove (endPos, 1f).SetEase(Ease.OutSine));
		que.Append (hand.DOFade (0f, 0.2f));
		que.AppendInterval (0.2f);
		que.SetLoops (-1);
		que.Play ();
	}

	/// <summary>
	/// Brings in the second bar holding only the given icon set; input waits until it lands.
	/// </summary>
	public void ShowSecondBar (RectTransform bar)
	{
		BlockLayer.Show ("BlockLayer2");
		if (m_Icons)
			m_Icons.gameObject.SetActive (false);
		m_Icons = bar;
		bar.gameObject.SetActive (true);

		secondBar.gameObject.SetActive (true);
		secondBar.DOKill ();
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0.9f);
		secondBar.DOAnchorPosX (85f, 0.4f).SetDelay (1f).SetEase (Ease.OutBack).OnComplete (()=> {
			BlockLayer.Remove ();
		});
	}

	/// <summary>
	/// The second bar's close: after the ring style the first bar comes back; after the
	/// decoration the level ends.
	/// </summary>
	public void HideSecondBar ()
	{
		BlockLayer.Show ("BlockLayer2");
		bool decorated = RingDesignManager.Instance.IsLevelComplete;

		secondBar.DOKill ();
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0.4f);
		secondBar.DOAnchorPosX (-120f, 0.4f).SetDelay (0.4f).SetEase (Ease.InBack).OnComplete (()=> {
			secondBar.gameObject.SetActive (false);
			if (decorated) {
				BlockLayer.Remove ();
				RingDesignManager.Instance.StartCoroutine (RingDesignManager.Instance.ShowLevelComplete ());
			}
		});

		if (!decorated) {
			firstBar.gameObject.SetActive (true);
			firstBar.DOKill ();
			AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0.9f);
			firstBar.DOAnchorPosX (85f, 0.4f).SetDelay (0.9f).SetEase (Ease.OutBack).OnComplete (()=> {
				BlockLayer.Remove ();
			});
		}
	}
}
