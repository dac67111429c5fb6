/*
 * Sets up the page's UI and view controllers in Init, then, once the loading layer goes, plays the
 * Level1 scene lock and storyboard before bringing in the toolbar and view. Each step reports
 * through CheckLevelComplete, which hands the ending to a coroutine that finishes on the present
 * popup.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Runs the freshen-up level: the storyboard, then the five grooming steps, then unlocking map level 2.
/// </summary>
public class FreshenupPageManager : GamePageManager {
	public static FreshenupPageManager Instance;

	[Space]
	public FreshenupUIController uiController;
	public FreshenupViewController viewController;

	void Awake ()
	{
		Instance = this;
	}

	protected override void Init ()
	{
		uiController.Init ();
		viewController.Init ();
	}

	protected override void OnLoadingRemoved ()
	{
		// The second argument is true unless ads were removed by a purchase.
		ModuleManager.Instance.EnterModule ("comb1.0_core_freshen_up", !PluginManager.Instance.IsAdRemovedByIAP);

		ShowSceneLock ("Level1", ()=> {
			// The toolbar and view come in only when the storyboard closes, which itself waits for
			// the lock to open.
			StoryBoardPopup.ShowStoyBoard("Level1/storyboard.png","storyboard/storyBoard_1.png", "lv1/lv1story", 5f).onCloseEvent.AddListener(()=>{
				uiController.StartCoroutine(uiController.ShowUI());
				viewController.Show();
			});
		});
	}

	protected override void OnUnlockLevels ()
	{
		uiController.UnlockLevels ();
	}

	/// <summary>
	/// Starts the ending once all five steps are set.
	/// </summary>
	public bool CheckLevelComplete (bool showChangeAnim = true)
	{
		if (showChangeAnim) {
			uiController.ShowProgressChangeAnim();
		}
		if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5) {
			StartCoroutine (ShowLevelComplete ());
			return true;
		}
		return false;
	}

	IEnumerator ShowLevelComplete()
	{
		// Only ever raises the unlocked map level; a player already past 2 keeps their level, and
		// sharedData gets the new value only when it changes.
		if (UnlockManager.instance.GetUnlockMapLevel () < 2) {
			sharedData ["UnlockedMap"] = 2;
			UnlockManager.instance.SetMapLevel (2);
		}
		UnlockManager.instance.SaveLvCompleteCount ();

		uiController.HideFirstBar ();
		AudioManager.Instance.PlaySoundEffect ("UI/MagicWand", 1f, 0f);
		levelfinishParticle.Play ();
		// Input stays blocked for the 2 s of effects, with Show and Remove paired so the layer's
		// count returns to where it was.
		BlockLayer.Show ("BlockLayer2");
		yield return new WaitForSeconds (2f);
		BlockLayer.Remove ();
		BasePopUp.Show<PresentPopupController> ("PresentPopup",null);
	}
}
