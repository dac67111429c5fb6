/*
 * Plays the car-repair intro: a timed coroutine runs the Spine animation, dialog lines and sound
 * cues, then waits for the Next button. OnEnable saves the two materials' own textures, Init swaps
 * in loaded level textures, and OnDisable puts the saved ones back. The Next button and the skip
 * button both end in CarRepairManager.StartRepair.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Spine.Unity;
using DG.Tweening;

public class CarRepairStoryController : BaseView {
	public SkeletonAnimation carAnim;
	public Material animMat1;
	public Material animMat2;
	Texture m_animTex1;
	Texture m_animTex2;
	public TalkUIController talkUIController;
	public Transform btnSkip;

	void OnEnable()
	{
		// Captured on enable so OnDisable can restore the materials.
		m_animTex1 = animMat1.mainTexture;
		m_animTex2 = animMat2.mainTexture;
	}

	public void Init()
	{
		// Swaps only when both original textures were captured.
		if (m_animTex1 && m_animTex2) {
			animMat1.mainTexture = BasePageManager.loadedTexture2D ["Level4/lv4.png"];
			animMat2.mainTexture = BasePageManager.loadedTexture2D ["Level4/lv42.png"];
		}
	}

	public void ShowAnim()
	{
		talkUIController.gameObject.SetActive (true);
		StartCoroutine (PlayAnim ());
	}

	/// <summary>
	/// The waits add up to 31.1 seconds (2+2+6+2+4+2+6.6+3+3.5) before the Next button appears.
	/// </summary>
	IEnumerator PlayAnim ()
	{
		carAnim.AnimationName = "animation";
		yield return new WaitForSeconds (2f);
		talkUIController.ShowLeft ("dialog/dialogue4-1.png", "lv4/spencer1");
		btnSkip.DOScale (1f, 0.7f).SetEase (Ease.OutBack);
		yield return new WaitForSeconds (2f);
		talkUIController.ShowLeft ("dialog/dialogue4-2.png", "lv4/spencer2");
		yield return new WaitForSeconds (6f);
		talkUIController.Hide ();
		yield return new WaitForSeconds (2f);
		AudioManager.Instance.PlaySoundEffect ("lv4/hit", 1f, 0.3f);
		AudioManager.Instance.PlaySoundEffect ("lv4/hit", 1f, 0.75f);
		yield return new WaitForSeconds (4f);
		AudioManager.Instance.PlaySoundEffect ("lv4/carCrash", 1f, 0f);
		yield return new WaitForSeconds (2f);
		AudioManager.Instance.PlaySoundEffect ("lv4/Ice Cracking", 1f, 0f);
		yield return new WaitForSeconds (6.6f);
		talkUIController.ShowRight ("dialog/dialogue4-3.png", "lv4/zac1");
		yield return new WaitForSeconds (3f);
		talkUIController.ShowRight ("dialog/dialogue4-4.png", "lv4/zac2");
		yield return new WaitForSeconds (3.5f);
		talkUIController.ShowNextBtn ();
		// The skip button may already be gone, so it is checked before being destroyed.
		talkUIController.onNext = () => {
			if (btnSkip) {
				Destroy(btnSkip.gameObject);
			}
			talkUIController.Hide();
			CarRepairManager.Instance.StartRepair();
		};
	}

	void OnDisable()
	{
		if (m_animTex1 && animMat1) {
			animMat1.mainTexture = m_animTex1;
		}
		if (m_animTex2 && animMat2){
			animMat2.mainTexture = m_animTex2;
		}
	}

	public void OnClickSkip ()
	{
		AudioManager.Instance.PlaySoundEffect ("UI/button_common", 1f, 0f);
		btnSkip.DOKill ();
		// Raycasts are turned off at once so the button can't be clicked again while it shrinks.
		btnSkip.GetComponent<Graphic> ().raycastTarget = false;
		btnSkip.DOScale (0, 0.75f).SetEase(Ease.InBack).OnComplete(()=>{
			Destroy(btnSkip.gameObject);
		});

		// Stopping PlayAnim means no later dialog step runs and onNext is never set, so
		// StartRepair is called only from here.
		StopAllCoroutines ();
		talkUIController.StopAllCoroutines ();
		talkUIController.StopSound();
		Destroy (talkUIController.gameObject);
		CarRepairManager.Instance.StartRepair ();
	}
}
