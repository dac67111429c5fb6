/*
 * Runs a ring-crafting level scene. Once preloading finishes it swaps in the level's textures and
 * sprites, then reacts to tool-hover callbacks by animating the dragged tool, fading or removing
 * target objects and counting hits per tool. UI buttons then apply ring style, tint and gem
 * choices. Most tools follow one pattern: when a tool's counter reaches its target, a handler is
 * subscribed to the drag's return tween, and that handler sets a step flag on RingDesignManager
 * and calls CheckLevelComplete. The stone step instead advances the stone sprite and progress bar,
 * then a coroutine reveals the Spine ring animation and the style bar.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using Spine.Unity;

public class RingDesignViewController : BaseView
{
	public Transform container;
	public Transform ringContainer;
	public SkeletonAnimation ringAnim;
	public SpriteRenderer stone;

	[Header ("Material")]
	public Material ringMat;
	public Material ringMat2;
	/// <summary>
	/// Original material textures, saved in PreLoadComplete so OnDisable can put them back;
	/// OnDisable restores only the ones that were cached.
	/// </summary>
	private Texture m_CacheRingTex;
	private Texture m_CacheRing2Tex;

	[Header ("Ring")]
	public Transform newRing;
	public SpriteRenderer ring;

	/// <summary>
	/// Starts at 1 to match the stone_2_1 sprite set in PreLoadComplete, and is advanced by
	/// OnToolHoverStone up to 5.
	/// </summary>
	private int m_Tool0Step = 1;
	/// <summary>
	/// Counts hover calls between stone stages; it is reset to 0 each time the stage advances.
	/// </summary>
	private float m_Tool0Tick;
	/// <summary>
	/// Per-tool hit counters. The target counts are 3 for tool 1, 4 for tools 2, 3, 4 and 6, and 5
	/// for tool 5; reaching the target arms the tool's return handler.
	/// </summary>
	private int m_tool1Count;
	private int m_tool2Count;
	private int m_tool3Count;
	private int m_tool6Count;
	private int m_tool4Count;
	private int m_tool5Count;
	/// <summary>
	/// Pool of praise clips handed to GamePageManager before a random one plays on each decoration
	/// choice.
	/// </summary>
	private readonly string[] m_DecoraSoundEffect = { "lv2/good_job", "lv2/perfect", "lv2/great", "lv2/amazing", "lv2/sparkling", "lv2/lovely" };

	[Header ("装饰戒指")]
	public SpriteRenderer ringCare;
	public SpriteRenderer bigDiamod;
	public SpriteRenderer leftmediumDiamod;
	public SpriteRenderer rightMediumDiamod;
	public SpriteRenderer leftSmallDiamod;
	public SpriteRenderer rightSmallDiamod;

	/// <summary>
	/// Tint palette indexed by the number after the last underscore of a color button's name, so
	/// valid indices are 0 to 9. Entry 0 is white, which leaves the sprite untinted.
	/// </summary>
	readonly Color32[] ringColors = new Color32[] {
		new Color32 (255, 255, 255, 255),
		new Color32 (176, 255, 235, 255),
		new Color32 (200, 255, 158, 255),
		new Color32 (255, 159, 131, 255),
		new Color32 (131, 204, 255, 255),
		new Color32 (242, 161, 255, 255),
		new Color32 (255, 159, 159, 255),
		new Color32 (159, 255, 176, 255),
		new Color32 (159, 164, 255, 255),
		new Color32 (255, 207, 135, 255),
	};

	public void Init ()
	{
		// The Spine ring slot stays hidden until the stone step finishes in ToolComplete.
		ringAnim.skeleton.FindSlot ("ring_1").Visible = false;
		newRing.gameObject.SetActive (false);
	}

	protected override void PreLoadComplete ()
	{
		m_CacheRingTex = ringMat.mainTexture;
		m_CacheRing2Tex = ringMat2.mainTexture;
		ringMat.mainTexture = loadedTexture2D ["Level2/ring.png"];
		ringMat2.mainTexture = loadedTexture2D ["Level2/ring2.png"];

		stone.sprite = loadedSprite ["Level2/stone/stone_2_1.png"];
		ring.sprite = loadedSprite ["Level2/rings/Ringstyle_0.png"];
		base.PreLoadComplete ();
	}

	public void Show ()
	{
		// Slides the ring container to local x 0.5 with an overshoot ease; StartDecoration later
		// slides it back to 0.
		AudioManager.Instance.PlaySoundEffect ("UI/RopeSwing", 1f, 0);
		ringContainer.DOLocalMoveX (0.5f, 0.4f).SetEase (Ease.OutBack);
	}

	public void ZoomOut ()
	{
		// Kills any running tween first so a zoom-out and a zoom-in fired close together don't
		// fight over the scale.
		container.DOKill ();
		container.DOScale (1.2f, 0.3f);
	}

	public void ZoomIn ()
	{
		// Once the level is complete, the container keeps whatever scale it has instead of
		// returning to 1.
		if (!RingDesignManager.Instance.IsLevelComplete) {
			container.DOKill ();
			container.DOScale (1f, 0.3f);
		}
	}

	/// <summary>
	/// Called on each hover of the first tool over the stone. Every call darkens green and blue by
	/// 0.01, floored at 0.7. Every 81st call advances the stage: step 2 gives progress 0.4 and
	/// sprite stone_2_2, steps 3 and 4 give 0.6 and 0.8, and step 5 ends the step.
	/// </summary>
	public void OnToolHoverStone (CollisionTriggerTool tool)
	{
		var color = stone.color;
		color.g -= 0.01f;
		color.b -= 0.01f;
		if (color.g < 0.7f)
			color.g = 0.7f;
		if (color.b < 0.7f)
			color.b = 0.7f;
		stone.color = color;

		m_Tool0Tick ++;
		if (m_Tool0Tick > 80)
		{
			m_Tool0Step++;
			m_Tool0Tick = 0;
			if (m_Tool0Step < 5)
			{
				float progress = m_Tool0Step / 5.0f;
				RingDesignManager.Instance.uiController.proBar.progress = progress;

				string spriteName = "Level2/stone/stone_2_" + m_Tool0Step + ".png";
				// Stages 2 to 4 only; stage 5 has no sprite swap because the stone is destroyed in
				// ToolComplete.
				StartCoroutine(LoadSpriteAndReplace(spriteName, stone));

				RingDesignManager.Instance.quanpingsmallParticle.transform.position = stone.transform.position;
				RingDesignManager.Instance.quanpingsmallParticle.Play();
				AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1f, 0);
			}

			if (m_Tool0Step == 5)
			{
				// Drag is disabled and ToolComplete is queued on the return tween, so the stone
				// transformation starts only after the tool has slid back.
				tool.SetDragEnable(false);
                tool.drager.OnTweenOverAction += (obj) =>{
                    StartCoroutine(ToolComplete());
                };
				tool.drager.BackPosition ();
				tool.enabled = false;

				RingDesignManager.Instance.uiController.proBar.progress = 1;
				RingDesignManager.Instance.uiController.HideProgressBar ();
			}
		}
	}

	/// <summary>
	/// Tweens the stone back to white over one second, undoing the darkening built up while
	/// hovering.
	/// </summary>
	public void StoneColorout ()
	{
		stone.DOColor (Color.white, 1f);
	}

	/// <summary>
	/// Timeline: after 0.2 s the stone is destroyed and the ring animation plays; after another 1 s
	/// the style bar appears; after 0.4 s more the Spine ring slots hide and the static newRing
	/// takes over, and that is the object ChangeRingStyle edits.
	/// </summary>
	IEnumerator ToolComplete ()
	{
		RingDesignManager.Instance.uiController.HideFirstBar ();
		RingDesignManager.Instance.quanpingParticle.Play();
		AudioManager.Instance.PlaySoundEffect ("UI/magic", 1f, 0);
		yield return new WaitForSeconds (0.2f);
		Destroy(stone.gameObject);
		ringAnim.skeleton.FindSlot ("ring_1").Visible = true;
		ringAnim.AnimationName = "animation";
		yield return new WaitForSeconds (1f);
		RingDesignManager.Instance.uiController.ShowSecondBar (RingDesignManager.Instance.uiController.ringStyleIcons);
		yield return new WaitForSeconds (0.4f);
		ringAnim.skeleton.FindSlot ("ring_1").Visible = false;
		ringAnim.skeleton.FindSlot ("ring_2").Visible = false;
		ringAnim.skeleton.FindSlot ("ring_3").Visible = false;
		newRing.gameObject.SetActive (true);
	}

	public void ChangeRingStyle (GameObject go)
	{
		// Takes the text after the last underscore, so a button named "Style_3" loads
		// Ringstyle_3.png. A name with no underscore gives index -1 + 1 = 0, so the whole name is
		// used.
		string styleName = go.name.Substring (go.name.LastIndexOf ("_") + 1);
		string spriteName = "Level2/rings/Ringstyle_" + styleName + ".png";
		StartCoroutine (LoadSpriteAndReplace (spriteName, ring));
		GamePageManager.gamePageInstance.SetSounds (new string[]{ "lv2/great", "lv2/perfect", "lv2/good_job", "lv2/lovely" });
		GamePageManager.gamePageInstance.PlayRandomSound ();

		RingDesignManager.Instance.replaceParticle.transform.position = ring.transform.position;
		RingDesignManager.Instance.replaceParticle.Play ();
	}

	void OnDisable(){
		// Material texture changes are not undone automatically when the view goes away, so the
		// cached originals are put back here.
		if (m_CacheRingTex)
			ringMat.mainTexture = m_CacheRingTex;
		if (m_CacheRing2Tex)
			ringMat2.mainTexture = m_CacheRing2Tex;
	}

	/// <summary>
	/// The tool moves so that its trigger point, not its origin, lands on the target. It then rocks
	/// ±15° around the angle it had when called, shrinks the target to 0.7 and then to 0, and ends
	/// at its starting angle.
	/// </summary>
	public void OnTool1Hover(CollisionTriggerTool tool)
	{
		Vector3 triggerOffset = tool.drager.orginToTriggerOffset;

		tool.SetDragEnable(false);
		Transform dragTarget = tool.drager.dragTarget;

		var sequence = DOTween.Sequence();
		sequence.Append(dragTarget.DOMove(tool.currentCollider.transform.position + triggerOffset, 0.2f));
		// localEulerAngles.z is read while the sequence is being built, so every rotation is
		// relative to the angle at call time, not to the angle left by the previous step.
		sequence.Append(dragTarget.DOLocalRotate(new Vector3(0, 0, dragTarget.localEulerAngles.z + 15), 0.15f));
		sequence.Append(dragTarget.DOLocalRotate(new Vector3(0, 0, dragTarget.localEulerAngles.z - 15), 0.15f).SetEase(Ease.OutBack));
		sequence.Append(dragTarget.DOLocalRotate(new Vector3(0, 0, dragTarget.localEulerAngles.z + 15), 0.15f));
		sequence.Append(dragTarget.DOLocalRotate(new Vector3(0, 0, dragTarget.localEulerAngles.z - 15), 0.15f).SetEase(Ease.OutBack));
		sequence.Append(tool.currentCollider.transform.DOScale(0.7f,0.2f));
		sequence.Append(dragTarget.DOLocalRotate(new Vector3(0, 0, dragTarget.localEulerAngles.z + 15), 0.15f));
		sequence.Append(dragTarget.DOLocalRotate(new Vector3(0, 0, dragTarget.localEulerAngles.z - 15), 0.15f).SetEase(Ease.OutBack));
		sequence.Append(dragTarget.DOLocalRotate(new Vector3(0, 0, dragTarget.localEulerAngles.z + 15), 0.15f));
		sequence.Append(dragTarget.DOLocalRotate(new Vector3(0, 0, dragTarget.localEulerAngles.z), 0.15f));
		sequence.Append(tool.currentCollider.transform.DOScale(0,0.2f));
		sequence.Play();
        AudioManager.Instance.PlaySoundEffect("lv2/hit", 1f, 0.3f);
        AudioManager.Instance.PlaySoundEffect("lv2/hit", 1f, 0.5f);
        AudioManager.Instance.PlaySoundEffect("lv2/hit", 1f, 1.0f);
        AudioManager.Instance.PlaySoundEffect("lv2/hit", 1f, 1.3f);
        tool.HideDraggingTip ();
		// Paired with BlockLayer.Remove at the end of OnComplete, so the layer stays up for the
		// whole sequence.
		BlockLayer.Show ("BlockLayer2");
		sequence.OnComplete (() =>
		{
			RingDesignManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
			RingDesignManager.Instance.togetherParticle.Play ();
			AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1f, 0);

			Destroy (tool.currentCollider.gameObject);
			tool.enabled = false;
			tool.SetDragEnable(true);
			tool.enabled = true;
			tool.drager.BackPosition ();
			m_tool1Count++;
			if(m_tool1Count == 3){
                // Removing before adding keeps the return handler subscribed at most once.
                tool.drager.OnTweenOverAction -= OnTool1Back;
				tool.drager.OnTweenOverAction += OnTool1Back;
				// Clearing the start-drag voice path marks the tool as finished for later drags.
				tool.startDragVoicePath = null;
			}
			BlockLayer.Remove ();
		});
	}

	void OnTool1Back(UGUIDrag drager)
	{
        // Unsubscribes first so the handler runs once per arming. The STEP_1 guard keeps the
        // completion effects from repeating if the step is already set.
        drager.OnTweenOverAction -= OnTool1Back;
		if(!RingDesignManager.Instance.STEP_1){
			RingDesignManager.Instance.STEP_1 = true;
			RingDesignManager.Instance.quanpingParticle.Play();
			RingDesignManager.Instance.CheckLevelComplete(true);
			AudioManager.Instance.PlaySoundEffect ("UI/magic", 1f, 0);
		}
	}

	public void OnTool2Hover(CollisionTriggerTool tool)
	{
		Vector3 triggerOffset = tool.drager.orginToTriggerOffset;
		// Child markers p1 and p2 define the weld stroke. The drag offset is added so the tool's
		// trigger point traces the line from p1 to p2 over 1.5 s.
		Vector3 startPoint = tool.currentCollider.transform.Find ("p1").position + triggerOffset;
		Vector3 targetPoint = tool.currentCollider.transform.Find ("p2").position + triggerOffset;

		tool.SetDragEnable(false);
		Transform dragTarget = tool.drager.dragTarget;
		var sequence = DOTween.Sequence();
		sequence.Append(dragTarget.DOMove(startPoint, 0.2f));
		sequence.Append(dragTarget.DOMove(targetPoint, 1.5f));
		sequence.Play();
		tool.HideDraggingTip ();
		// The welding loop plays as music and is stopped by path in OnComplete, when the stroke
		// ends.
		AudioManager.Instance.PlayMusic ("lv2/Welding");
		BlockLayer.Show ("BlockLayer2");
		sequence.OnComplete (() =>
		{
			AudioManager.Instance.StopMusicByPath ("lv2/Welding");
			RingDesignManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
			RingDesignManager.Instance.togetherParticle.Play ();
			AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1f, 0);

			Destroy (tool.currentCollider.gameObject);
			tool.enabled = false;
			tool.SetDragEnable(true);
			tool.enabled = true;
			tool.drager.BackPosition ();
			m_tool2Count ++;
			if(m_tool2Count == 4 ){
                tool.drager.OnTweenOverAction -= OnTool2Back;
				tool.drager.OnTweenOverAction += OnTool2Back;
				tool.startDragVoicePath = null;
			}
			BlockLayer.Remove ();
		});
	}

	void OnTool2Back(UGUIDrag drager){
        drager.OnTweenOverAction -= OnTool2Back;
		// Same one-shot pattern as OnTool1Back, for step 2.
		if(!RingDesignManager.Instance.STEP_2){
			RingDesignManager.Instance.STEP_2 = true;
			RingDesignManager.Instance.quanpingParticle.Play();
			RingDesignManager.Instance.CheckLevelComplete(true);
			AudioManager.Instance.PlaySoundEffect ("UI/magic", 1f, 0);
		}
	}

	/// <summary>
	/// Instead of the drag offset, this tool parks at a fixed offset of (0.8, -0.4) from the
	/// target. It sprays twice, and the target's first child sprite fades in over 0.5 s after 0.2
	/// s. The sequence lasts 0.2 + 0.5 + 0.75 = 1.45 s.
	/// </summary>
	public void OnTool3Hover(CollisionTriggerTool tool)
	{
		tool.SetDragEnable(false);
		Transform target = tool.drager.dragTarget;
		target.GetComponentInChildren<ParticleSystem> ().Play ();
		Sequence sequence = DOTween.Sequence ();
		sequence.Append (target.DOMove (tool.currentCollider.transform.position + new Vector3 (0.8f, -0.4f), 0.2f));
		sequence.AppendInterval (0.5f);
		sequence.AppendCallback (() => { target.GetComponentInChildren<ParticleSystem> ().Play(); });
		sequence.AppendInterval (0.75f);
		sequence.Play ();
		AudioManager.Instance.PlaySoundEffect ("lv2/spray", 1f, 0.4f);
		AudioManager.Instance.PlaySoundEffect ("lv2/spray", 1f, 0.95f);
		tool.HideDraggingTip ();
		tool.currentCollider.transform.GetChild(0).GetComponent<SpriteRenderer>().DOFade(1,0.5f).SetDelay(0.2f);
		BlockLayer.Show ("BlockLayer2");
		sequence.OnComplete (() =>
		{
			// Destroys only the collider component, so the revealed child sprite stays in the
			// scene while the target can no longer be hit.
			Destroy(tool.currentCollider);
			tool.enabled = false;
			tool.SetDragEnable(true);
			tool.enabled = true;
			tool.drager.BackPosition ();
			m_tool3Count++;
			if(m_tool3Count == 4){
				tool.startDragVoicePath = null;
				// After the fourth target, no step flag is set. The return tween reveals the
				// eighth item of the first bar, hides this tool, and shows a hand tip from that
				// item to a point 0.8 above the ring.
				tool.drager.OnTweenOverAction += (UGUIDrag a)=>{
					GameObject c = RingDesignManager.Instance.uiController.firstBar.GetChild(7).gameObject;
					c.SetActive (true);
					tool.gameObject.SetActive (false);
					RingDesignManager.Instance.uiController.ShowHandTip (c.transform.position,
						ring.transform.position + Vector3.up * 0.8f);
				};
			}
			BlockLayer.Remove ();
		});
	}

	/// <summary>
	/// Each hover call lowers alpha by 0.02 on the target and its parent. Starting from alpha 1, it
	/// drops below 0.1 after about 46 calls (1 − 0.02·46 = 0.08), and then the parent and the
	/// target are destroyed.
	/// </summary>
	public void OnTool6Hover(CollisionTriggerTool tool)
	{
		SpriteRenderer sr = tool.currentCollider.GetComponent<SpriteRenderer> ();
		SpriteRenderer parentSr = sr.transform.parent.GetComponent<SpriteRenderer> ();
		Color color = sr.color;
		color.a -= 0.02f;
		sr.color = color;
		parentSr.color = color;
		if (color.a < 0.1f) {
			RingDesignManager.Instance.togetherParticle.transform.position = sr.transform.position;
			RingDesignManager.Instance.togetherParticle.Play ();
			AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1f, 0);
			Destroy (parentSr.gameObject);
			m_tool6Count++;
			if(m_tool6Count == 4){
                tool.drager.OnTweenOverAction -= OnTool6Back;
				tool.drager.OnTweenOverAction += OnTool6Back;
				tool.startDragVoicePath = null;
			}
		}
	}
		
	void OnTool6Back(UGUIDrag drager){
        drager.OnTweenOverAction -= OnTool6Back;
		// Same one-shot pattern, for step 3.
		if(!RingDesignManager.Instance.STEP_3){
			RingDesignManager.Instance.STEP_3 = true;
			RingDesignManager.Instance.quanpingParticle.Play();
			RingDesignManager.Instance.CheckLevelComplete(true);
			AudioManager.Instance.PlaySoundEffect ("UI/magic", 1f, 0);
		}
	}


	/// <summary>
	/// Fades the target alone by 0.015 per call, so it takes about 61 calls from alpha 1 to get
	/// below 0.1 before the target is destroyed.
	/// </summary>
	public void onTool4Hover(CollisionTriggerTool tool)
	{
		SpriteRenderer sr = tool.currentCollider.GetComponent<SpriteRenderer> ();
		Color color = sr.color;
		color.a -= 0.015f;
		sr.color = color;
		if (color.a < 0.1f) {
			RingDesignManager.Instance.togetherParticle.transform.position = sr.transform.position;
			RingDesignManager.Instance.togetherParticle.Play ();
			AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1f, 0);
			Destroy (sr.gameObject);
			m_tool4Count++;
			if(m_tool4Count == 4){
                tool.drager.OnTweenOverAction -= OnTool4Back;
				tool.drager.OnTweenOverAction += OnTool4Back;
				tool.startDragVoicePath = null;
			}
		}
	}

	void OnTool4Back(UGUIDrag drager){
        drager.OnTweenOverAction -= OnTool4Back;
		// Same one-shot pattern, for step 4.
		if(!RingDesignManager.Instance.STEP_4){
			RingDesignManager.Instance.STEP_4 = true;
			RingDesignManager.Instance.quanpingParticle.Play();
			RingDesignManager.Instance.CheckLevelComplete(true);
			AudioManager.Instance.PlaySoundEffect ("UI/magic", 1f, 0);
		}
	}

	/// <summary>
	/// Drill step. The tool moves onto the target, the sequence holds for 1.1 s (1.3 s in total),
	/// and the target's own sprite fades in over 0.8 s. The drill loop stops in OnComplete.
	/// </summary>
	public void onTool5Hover(CollisionTriggerTool tool)
	{
		Vector3 triggerOffset = tool.drager.orginToTriggerOffset;

		tool.SetDragEnable(false);
		Transform dragTarget = tool.drager.dragTarget;

		var sequence = DOTween.Sequence();
		sequence.Append(dragTarget.DOMove(tool.currentCollider.transform.position + triggerOffset, 0.2f));
		sequence.AppendInterval (1.1f);
		sequence.Play();

		AudioManager.Instance.PlayMusic ("lv2/Drill_01");
		tool.HideDraggingTip ();
		tool.currentCollider.GetComponent<SpriteRenderer>().DOFade(1,0.8f).SetDelay(0.2f);
		BlockLayer.Show ("BlockLayer2");
		sequence.OnComplete (() =>
		{
			AudioManager.Instance.StopMusicByPath ("lv2/Drill_01");
			RingDesignManager.Instance.togetherParticle.transform.position = tool.currentCollider.transform.position;
			RingDesignManager.Instance.togetherParticle.Play ();
			AudioManager.Instance.PlaySoundEffect ("UI/shiny", 1f, 0);

			tool.enabled = false;
			tool.SetDragEnable(true);
			tool.enabled = true;
			tool.drager.BackPosition ();
			m_tool5Count++;
			if(m_tool5Count == 5){
                tool.drager.OnTweenOverAction -= OnTool5Back;
				tool.drager.OnTweenOverAction += OnTool5Back;
				tool.startDragVoicePath = null;
			}
			BlockLayer.Remove ();
			// The dragging tip holds a child named after the target, and it is removed together
			// with the target's collider component. The target's sprite stays.
			Destroy (tool.draggingTip.transform.Find (tool.currentCollider.name).gameObject);
			Destroy (tool.currentCollider);
		});
	}
		
	void OnTool5Back(UGUIDrag drager){
        drager.OnTweenOverAction -= OnTool5Back;
		// Same one-shot pattern, for step 5.
		if(!RingDesignManager.Instance.STEP_5){
			RingDesignManager.Instance.STEP_5 = true;
			RingDesignManager.Instance.quanpingParticle.Play();
			RingDesignManager.Instance.CheckLevelComplete(true);
			AudioManager.Instance.PlaySoundEffect ("UI/magic", 1f, 0);
		}
	}
		
	/// <summary>
	/// Centers the ring container. After a 0.25 s delay, it moves the main container up and scales
	/// it to 1.2, giving a close-up for decoration.
	/// </summary>
	public void StartDecoration ()
	{
		ringContainer.DOKill ();
		ringContainer.DOLocalMoveX (0, 0.3f).SetEase (Ease.OutQuart);
		container.DOKill ();
		container.DOLocalMove (new Vector3 (-0.07f, 1, 0), 0.4f).SetDelay (0.25f);
		container.DOScale (1.2f, 0.4f).SetDelay (0.25f);
	}

	public void ChangeRingColor (GameObject go)
	{
		// For a button named "Color_4" this gives index 4, the light blue entry. A suffix that is
		// not a number makes int.Parse throw, and a number above 9 is out of range.
		string colorIndex = go.name.Substring (go.name.LastIndexOf ("_") + 1);
		ring.color = ringColors [int.Parse (colorIndex)];
		GamePageManager.gamePageInstance.SetSounds (m_DecoraSoundEffect);
		GamePageManager.gamePageInstance.PlayRandomSound ();

		RingDesignManager.Instance.replaceParticle.transform.position = ringCare.transform.position;
		RingDesignManager.Instance.replaceParticle.Play ();
	}

	public void ChangeBigDiamod(GameObject go)
	{
		// The ring-care overlay loads on the first gem choice only. Later choices see a non-null
		// sprite and skip the load.
		if (ringCare.sprite == null)
			StartCoroutine(LoadSpriteAndReplace ("Level2/Ringcare.png", ringCare));
		// The gem sprite comes from the button's "Icon" child Image, so the ring shows exactly the
		// icon that was tapped.
		bigDiamod.sprite = go.transform.Find("Icon").GetComponent<Image>().sprite;
		GamePageManager.gamePageInstance.SetSounds (m_DecoraSoundEffect);
		GamePageManager.gamePageInstance.PlayRandomSound ();

		RingDesignManager.Instance.replaceParticle.transform.position = ringCare.transform.position;
		RingDesignManager.Instance.replaceParticle.Play ();
	}

	public void ChangeMediumDiamod (GameObject go)
	{
		if (ringCare.sprite == null)
			StartCoroutine(LoadSpriteAndReplace ("Level2/Ringcare.png", ringCare));
		leftmediumDiamod.sprite = go.transform.Find("Icon").GetComponent<Image>().sprite;
		rightMediumDiamod.sprite = leftmediumDiamod.sprite;
		// Placing medium gems removes the Hole2 and Hole4 placeholders. The null checks make
		// repeat choices harmless once the placeholders are gone.
		Transform holeTr = ring.transform.Find ("Hole2");
		if (holeTr) {
			Destroy (holeTr.gameObject);
		}
		holeTr = ring.transform.Find ("Hole4");
		if (holeTr) {
			Destroy (holeTr.gameObject);
		}
		GamePageManager.gamePageInstance.SetSounds (m_DecoraSoundEffect);
		GamePageManager.gamePageInstance.PlayRandomSound ();

		RingDesignManager.Instance.replaceParticle.transform.position = ringCare.transform.position;
		RingDesignManager.Instance.replaceParticle.Play ();
	}

	public void ChangeSmallDiamod (GameObject go)
	{
		if (ringCare.sprite == null)
			StartCoroutine(LoadSpriteAndReplace ("Level2/Ringcare.png", ringCare));
		leftSmallDiamod.sprite = go.transform.Find("Icon").GetComponent<Image>().sprite;
		rightSmallDiamod.sprite = leftSmallDiamod.sprite;
		// Small gems clear the outer placeholders, Hole1 and Hole5, in the same way.
		Transform holeTr = ring.transform.Find ("Hole1");
		if (holeTr) {
			Destroy (holeTr.gameObject);
		}
		holeTr = ring.transform.Find ("Hole5");
		if (holeTr) {
			Destroy (holeTr.gameObject);
		}
		GamePageManager.gamePageInstance.SetSounds (m_DecoraSoundEffect);
		GamePageManager.gamePageInstance.PlayRandomSound ();

		RingDesignManager.Instance.replaceParticle.transform.position = ringCare.transform.position;
		RingDesignManager.Instance.replaceParticle.Play ();
	}
}
