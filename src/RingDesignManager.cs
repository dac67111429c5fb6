using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the ring-design level: polish the stone, choose the ring, the five tool steps, then the
/// decoration; closing it unlocks map level 3.
/// </summary>
public class RingDesignManager : GamePageManager {
	public static RingDesignManager Instance;

	[Space]
	public RingDesignUIController uiController;
	public RingDesignViewController viewController;

	/// <summary>
	/// Set once all five steps are done; the decoration follows.
	/// </summary>
	public bool IsLevelComplete { get; private set; }

	void Awake ()
	{
		Instance = this;
	}

	protected override void Init ()
	{
		viewController.Init ();
		viewController.StartPreLoad ();
	}

	protected override void OnLoadingRemoved ()
	{
		ModuleManager.Instance.EnterModule ("comb1.0_core_ring_design", !PluginManager.Instance.IsAdRemovedByIAP);

		ShowSceneLock ("Level2", ()=> {
			StoryBoardPopup.ShowStoyBoard("Level2/storyboard.png","storyboard/storyBoard_2.png", "lv2/lv2story", 6f).onCloseEvent.AddListener(()=>{
				uiController.StartCoroutine(uiController.ShowUI());
				viewController.Show ();
			});
		});
	}

	/// <summary>
	/// Called after each step; once all five are set, the decoration starts. The level has no
	/// progress button, so showChangeAnim changes nothing.
	/// </summary>
	public bool CheckLevelComplete (bool showChangeAnim = true)
	{
		if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5) {
			IsLevelComplete = true;
			viewController.StartDecoration ();
			uiController.HideFirstBar ();
			uiController.ShowSecondBar (uiController.decoraIcons);
			return true;
		}
		return false;
	}

	public IEnumerator ShowLevelComplete ()
	{
		// Only raises the unlocked map level; it never lowers it.
		if (UnlockManager.instance.GetUnlockMapLevel () < 3) {
			BasePageManager.sharedData ["UnlockedMap"] = 3;
			UnlockManager.instance.SetMapLevel (3);
		}
		UnlockManager.instance.SaveLvCompleteCount ();

		AudioManager.Instance.PlaySoundEffect ("UI/MagicWand", 1f, 0f);
		levelfinishParticle.Play ();
		BlockLayer.Show ("BlockLayer2");
		yield return new WaitForSeconds (2f);
		BlockLayer.Remove ();
		BasePopUp.Show<PresentPopupController> ("PresentPopup", null);
	}
}
