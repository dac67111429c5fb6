/*
 * Runs the car-repair level from story to repair to completion. When loading ends it enters the
 * module and shows a scene lock; the lock's callback opens a storyboard, and closing that starts
 * the story animation. StartRepair hides the switch from story to repair view behind a full-screen
 * fading mask, and shows the UI only after the view has preloaded and initialised.
 * CheckLevelComplete tests five step flags, and ShowLevelComplete raises the saved map unlock
 * before showing a present popup.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class CarRepairManager : GamePageManager {
	/// <summary>
	/// Set in Awake, where the last instance to wake replaces any earlier one; the story controller
	/// reaches StartRepair through it.
	/// </summary>
	public static CarRepairManager Instance;

	[Space]
	public CarRepairUIController uiController;
	public CarRepairViewController viewController;
	public CarRepairStoryController storyController;
	public Image mask;

	void Awake ()
	{
		Instance = this;
	}

	protected override void Init ()
	{
		storyController.Init ();
		uiController.Init ();
	}

	protected override void OnLoadingRemoved ()
	{
		// The second argument is true while ads have not been removed by in-app purchase.
		ModuleManager.Instance.EnterModule ("comb1.0_core_car_repair", !PluginManager.Instance.IsAdRemovedByIAP);

		ShowSceneLock ("Level4", ()=> {
			StoryBoardPopup.ShowStoyBoard("Level4/storyboard.png","storyboard/storyBoard_4.png", "lv4/lv4story", 6.8f).onCloseEvent.AddListener(()=>{
				storyController.ShowAnim();
			});
		});
	}

	public void StartRepair()
	{
		mask.gameObject.SetActive (true);
		mask.transform.SetAsLastSibling ();
		// White at zero alpha, so the fade starts from fully transparent, and it is the last
		// sibling so it covers the rest of the page.
		mask.color = new Color (1f, 1f, 1f, 0f);
		mask.DOFade (1f, 0.5f).OnComplete(()=> {
			Destroy(storyController.gameObject);
			viewController.gameObject.SetActive(true);
			// The handler is attached before StartPreLoad is called.
			viewController.OnPreloaded += () => {
				viewController.Init();
				// The mask stays opaque until the view's Init has run, so the setup is never seen.
				mask.DOFade (0f, 0.5f).SetDelay(0.1f).OnComplete (()=> {
					mask.gameObject.SetActive (false);
					uiController.StartCoroutine(uiController.ShowUI());
				});
			};
			viewController.StartPreLoad();
		});
	}

	protected override void OnUnlockContents ()
	{
		uiController.UnlockDecoras ();
	}

	protected override void OnUnlockLevels ()
	{
		uiController.UnlockLevels ();
	}

	/// <summary>
	/// The progress animation plays whenever asked, complete or not; the voice line and the second
	/// bar only come once all five flags are true.
	/// </summary>
	public bool CheckLevelComplete (bool showChangeAnim = true)
	{
		if (showChangeAnim) {
			uiController.ShowProgressChangeAnim();
		}
		if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5) {
			AudioManager.Instance.PlaySoundEffect ("lv4/male_lets_add_personal_flavor", 1f, 0f);
			uiController.ShowSecondBar (uiController.repairColorIcons);
			return true;
		}
		return false;
	}

	public IEnumerator ShowLevelComplete()
	{
		// Only raises the unlock, never lowers it: a stored 3 becomes 5, while a stored 6 is left
		// alone.
		if (UnlockManager.instance.GetUnlockMapLevel () < 5) {
			sharedData ["UnlockedMap"] = 5;
			UnlockManager.instance.SetMapLevel (5);
		}
		UnlockManager.instance.SaveLvCompleteCount ();

		AudioManager.Instance.PlaySoundEffect ("UI/MagicWand", 1f, 0f);
		levelfinishParticle.Play ();
		BlockLayer.Show ("BlockLayer2");
		yield return new WaitForSeconds (2f);
		BlockLayer.Remove ();
		BasePopUp.Show<PresentPopupController> ("PresentPopup",null);
	}
}
