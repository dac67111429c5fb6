/*
 * Runs the party decoration level: sets up its UI and view controllers, shows the scene lock and
 * storyboard before the UI appears, and checks the five step flags to decide when the level is
 * done. Once all steps are set, ShowAnim hides the bars and hands over to the view controller's
 * animation; ShowLevelComplete raises the unlocked map level and opens the present popup. Instance
 * is set in Awake, so other scripts reach this manager through it.
 */
using UnityEngine;
using System.Collections;

public class PartyDecoaManager : GamePageManager
{

	public static PartyDecoaManager Instance;

	[Space]
	public PartyDecoaUIController uiController;
	public PartyDecoaViewController viewController;

	Texture m_lv5AnimTex = null;
	public Material lv5AnimMat;

	private void Awake()
	{
		Instance = this;
	}

	protected override void Init()
	{
		uiController.Init();
		viewController.Init();

		// The material's own texture is kept so OnDisable can put it back after it is swapped for
		// the loaded level texture.
		m_lv5AnimTex = lv5AnimMat.mainTexture;
		lv5AnimMat.mainTexture = BasePageManager.loadedTexture2D["Level5/LV5_Anim.png"];
	}

	protected override void OnLoadingRemoved()
	{
		ModuleManager.Instance.EnterModule("comb1.0_core_room_decoration", !PluginManager.Instance.IsAdRemovedByIAP);

		ShowSceneLock("Level5", () => 
		{
			StoryBoardPopup.ShowStoyBoard("Level5/storyboard.png"
				, "storyboard/storyBoard_5.png"
				, "lv5/lv5story"
				, 4.6f)
				.onCloseEvent.AddListener(()=>
				{
					// The UI slides in only after the storyboard popup closes.
					uiController.StartCoroutine(uiController.ShowUI());
				});
		});
	}

	protected override void OnUnlockContents()
	{
		uiController.UnlockToolsAndDecoras();
	}

	protected override void OnUnlockLevels()
	{
	}

	public bool CheckLevelComplete(bool showChangeAnim = true)
	{
		if(showChangeAnim)
		{
			uiController.ShowProgressChangeAnim();
		}

		// The level completes only when all five step flags are set; otherwise it returns false
		// and only the progress spin plays.
		if(STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
		{
			StartCoroutine(ShowAnim());
			return true;
		}
		else
		{
			return false;
		}
	}

	IEnumerator ShowAnim()
	{
		BlockLayer.Show("BlockLayer2");

		yield return new WaitForSeconds(2f);

		uiController.HideBtns();

		uiController.HideFirstBar();
		uiController.HideSecondBar(false);
		yield return new WaitForSeconds(2f);

		BlockLayer.Remove();

		viewController.StartCoroutine(viewController.ShowAnim());
	}

	public IEnumerator ShowLevelComplete()
	{
		BlockLayer.Show("BlockLayer2");

		yield return new WaitForSeconds(0.5f);

		// The unlocked map level is raised to 6 only if lower, never lowered.
		if(UnlockManager.instance.GetUnlockMapLevel() < 6)
		{
			BasePageManager.sharedData["UnlockedMap"] = 6;
			UnlockManager.instance.SetMapLevel(6);
		}

		UnlockManager.instance.SaveLvCompleteCount();

		AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
		levelfinishParticle.Play();
		yield return new WaitForSeconds(2f);

		BlockLayer.Remove();

		BasePopUp.Show<PresentPopupController>("PresentPopup");
	}

	private void OnDisable()
	{
		if(m_lv5AnimTex)
		{
			lv5AnimMat.mainTexture = m_lv5AnimTex;
		}
	}
}
