/*
 * Handles the character tasks of the freshen-up scene: drying hair, removing odors, spraying
 * deodorant, cleaning shoes, and giving a rose and a tie. Hover callbacks move each task forward
 * by counting calls or fading sprites. The drag tools' OnTweenOverAction callbacks check for
 * completion when a tool returns, then unsubscribe. Each task sets its STEP flag on
 * FreshenupPageManager.Instance once and calls CheckLevelComplete. Init must run before Show,
 * since it records Zac's rest position.
 */
using UnityEngine;
using DG.Tweening;
using Spine.Unity;

public class FreshenupViewController : BaseView {
	[Space]
	public Transform container;
	public Transform zac;
	public Transform kailingSlot;
	public Bone2D.Slot ties;

	public Transform[] hairs;
	public UGUIDrag drierTool;
	public UGUIDrag shoeTool;
	public UGUIDrag deoTool;

	Vector3 m_ZacPos;
	int m_hoverHairTick;
	int m_hairShowIndex;
	int m_deodorantCount;
	int m_OdorCount;

	public void Init ()
	{
		// The rest position is saved, then Zac is parked at x 5.64 for Show to bring him back.
		m_ZacPos = zac.localPosition;
		zac.localPosition = new Vector3 (5.64f, m_ZacPos.y, m_ZacPos.z);
		drierTool.OnTweenOverAction += OnDrierToolBack;
		shoeTool.OnTweenOverAction += OnShoeToolBack;
		deoTool.OnTweenOverAction += OnDeoToolBack;
	}

	public void Show()
	{
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0f);
		zac.DOLocalMoveX (m_ZacPos.x, 0.4f).SetEase(Ease.OutBack);
	}

	public void ZoomOutHead ()
	{
		container.DOScale (1.5f, 0.4f).SetEase(Ease.OutQuart);
		container.DOLocalMove(new Vector3(-0.31f,-2.64f,0f), 0.4f).SetEase(Ease.OutQuart);
	}

	public void ZoomOutFoot ()
	{
		container.DOScale (1.5f, 0.4f).SetEase(Ease.OutQuart);
		container.DOLocalMove(new Vector3(-1,2.76f,0), 0.4f).SetEase(Ease.OutQuart);
	}

	public void ZoomIn ()
	{
		container.DOScale (1, 0.4f).SetEase(Ease.OutQuart);
		container.DOLocalMove(Vector3.zero, 0.4f).SetEase(Ease.OutQuart);
	}

	#region 吹干毛发
	public void OnHoverHair (CollisionTriggerTool tool)
	{
		// Every 70 hover calls swap in the next hair object; with three hairs, index 2 is reached
		// after 140 calls, and the collider is then destroyed so hovering stops.
		m_hoverHairTick++;
		if (m_hoverHairTick == 70) {
			FreshenupPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3 (0.42f, 2.5f, 0);
			FreshenupPageManager.Instance.quanpingsmallParticle.Play ();
			AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1f, 0f);
			m_hairShowIndex++;
			hairs [m_hairShowIndex - 1].gameObject.SetActive (false);
			hairs [m_hairShowIndex].gameObject.SetActive (true);
			m_hoverHairTick = 0;
			if (m_hairShowIndex == hairs.Length - 1) {
				Destroy (tool.currentCollider.gameObject);
			}
		}
	}

	void OnDrierToolBack(UGUIDrag drager)
	{
		// >= lets the step complete as soon as the last hair is showing; otherwise the handler
		// stays attached for the next return.
		if (m_hairShowIndex >= hairs.Length - 1) {
			drager.OnTweenOverAction -= OnDrierToolBack;
			if (!FreshenupPageManager.Instance.STEP_1) {
				FreshenupPageManager.Instance.STEP_1 = true;
				FreshenupPageManager.Instance.CheckLevelComplete (true);
				FreshenupPageManager.Instance.quanpingParticle.Play ();
				AudioManager.Instance.PlaySoundEffect ("UI/magic", 1f, 0f);
			}
		}
	}
	#endregion

	#region 喷除臭剂
	public void OnDeodorantHoverZac(CollisionTriggerTool tool)
	{
		SpriteRenderer sr = tool.currentCollider.GetComponent<SpriteRenderer> ();
		Color col = sr.color;
		// Alpha drops 0.02 per call, so from 1 it takes about 46 calls to fall below 0.1.
		col.a -= 0.02f;
		sr.color = col;
		if (col.a < 0.1f) {
			FreshenupPageManager.Instance.togetherParticle.transform.position = tool.currentCollider.bounds.center;
			FreshenupPageManager.Instance.togetherParticle.Play ();
			AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1f, 0f);
			Destroy (tool.gameObject);
			m_deodorantCount++;
			// The extra particle plays only when the count hits exactly two.
			if (m_deodorantCount == 2) {
				FreshenupPageManager.Instance.quanpingsmallParticle.transform.position = new Vector3 (0.43f, 1.27f, 0f);
				FreshenupPageManager.Instance.quanpingsmallParticle.Play ();
			}
		}
	}
	#endregion

	public void RoseComplete ()
	{
		// The guard makes the animation, particles and sound play only the first time.
		if (!FreshenupPageManager.Instance.STEP_5) {
			zac.GetComponentInChildren<Animator> ().Play ("flower");
			FreshenupPageManager.Instance.quanpingParticle.Play ();
			FreshenupPageManager.Instance.STEP_5 = true;
			FreshenupPageManager.Instance.CheckLevelComplete (true);
			AudioManager.Instance.PlaySoundEffect ("UI/magic", 1f, 0f);
		}
	}

	public void ShoeComplete (ScribbleCleanTool tool)
	{
		// Destroying canvas 0 makes it compare equal to null, which OnShoeToolBack uses as its
		// completion test.
		Destroy (tool.painterCanvas [0].gameObject);
		FreshenupPageManager.Instance.togetherParticle.transform.position = new Vector3 (0.4f,-1.84f,0f);
		FreshenupPageManager.Instance.togetherParticle.Play ();
		AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1f, 0f);
	}

	void OnShoeToolBack(UGUIDrag drager)
	{
		ScribbleCleanTool tool = drager.GetComponent<ScribbleCleanTool> ();
		if (tool.painterCanvas [0] == null) {
			shoeTool.OnTweenOverAction -= OnShoeToolBack;
			if (!FreshenupPageManager.Instance.STEP_4) {
				FreshenupPageManager.Instance.quanpingParticle.Play ();
				FreshenupPageManager.Instance.STEP_4 = true;
				FreshenupPageManager.Instance.CheckLevelComplete (true);
				AudioManager.Instance.PlaySoundEffect ("UI/magic", 1f, 0f);
			}
		}
	}

	#region 除臭
	public void OnHoverOdor(CollisionTriggerTool tool)
	{
		SpriteRenderer sr = tool.currentCollider.GetComponent<SpriteRenderer> ();
		Color col = sr.color;
		// Half the deodorant rate: about 91 calls from full alpha.
		col.a -= 0.01f;
		sr.color = col;
		if (col.a < 0.1f) {
			Destroy (sr.gameObject);
			// Destroy takes effect at frame end, so the collider's bounds can still be read here;
			// the particle sits one unit below its centre.
			FreshenupPageManager.Instance.togetherParticle.transform.position = tool.currentCollider.bounds.center - Vector3.up;
			FreshenupPageManager.Instance.togetherParticle.Play ();
			AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1f, 0f);
			m_OdorCount++;
		}
	}
	void OnDeoToolBack(UGUIDrag drager)
	{
		// The step completes only once exactly two odor sprites have been removed.
		if (m_OdorCount == 2) {
			deoTool.OnTweenOverAction -= OnDeoToolBack;
			if (!FreshenupPageManager.Instance.STEP_2) {
				FreshenupPageManager.Instance.quanpingParticle.Play ();
				FreshenupPageManager.Instance.STEP_2 = true;
				FreshenupPageManager.Instance.CheckLevelComplete (true);
				AudioManager.Instance.PlaySoundEffect ("UI/magic", 1f, 0f);
			}
		}
	}
	#endregion

	public void TieComplete (string selectname)
	{
		if (!FreshenupPageManager.Instance.STEP_3) {
			FreshenupPageManager.Instance.quanpingParticle.Play ();
			FreshenupPageManager.Instance.STEP_3 = true;
			FreshenupPageManager.Instance.CheckLevelComplete (true);
			AudioManager.Instance.PlaySoundEffect ("UI/magic", 1f, 0f);
		}
		// The step flag is set once, but the tie display changes on every call; an unknown name
		// leaves it unchanged, and kailingSlot is hidden either way.
		switch (selectname) {
		case "B0":
			ties.displayIndex = 0;
			break;
		case "P0":
			ties.displayIndex = 1;
			break;
		case "PP0":
			ties.displayIndex = 2;
			break;
		case "Y0":
			ties.displayIndex = 3;
			break;
		}
		kailingSlot.gameObject.SetActive (false);
	}
}
