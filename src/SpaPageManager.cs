/*
 * Runs a spa level page. Once loading is removed, it enters a module and shows a scene lock, then
 * a storyboard whose close starts the view and the UI. Finished steps call CheckLevelComplete.
 * When all five STEP flags are set, it plays a knock and music, tears down the view and starts the
 * story controller once preloading is done. The story's end calls ShowLevelComplete, which saves
 * progress, shows a present popup and then types out a teaser before loading the map page.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SpaPageManager : GamePageManager {
    /// <summary>
    /// Set in Awake. The story controller reaches the manager through it.
    /// </summary>
    public static SpaPageManager Instance;

    [Space]
    public SpaPageUIController uiController;
    public SpaPageViewController viewController;
    public SpaPageStoryController storyController;
    public RectTransform nextStory;

    private void Awake()
    {
        Instance = this;
    }

    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        // The second argument is true when ads have not been removed by in-app purchase.
        ModuleManager.Instance.EnterModule("comb1.0_core_clean_up", !PluginManager.Instance.IsAdRemovedByIAP);
        ShowSceneLock("Level6", () =>
        {
            //创建故事板
            StoryBoardPopup storyBoard = StoryBoardPopup.
                ShowStoyBoard("Level6/storyboard.png", "storyboard/storyBoard_6.png", "lv6/lv6story", 3.5f);
            storyBoard.onCloseEvent.AddListener(() =>
            {
                viewController.ShowBella();
                uiController.StartCoroutine(uiController.ShowUI());
            });
        });
    }

    protected override void OnUnlockContents()
    {
    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    /// <summary>
    /// Pass false to update nothing visible. Returns true and starts the ending only when steps 1
    /// to 5 are all set.
    /// </summary>
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (showChangeAnim)
        {
            uiController.ShowProgressChangeAnim();
        }
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
            StartCoroutine(ShowAnim());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Input stays blocked for 4.5 s, covering the knock and the music change, before the story
    /// starts.
    /// </summary>
    IEnumerator ShowAnim()
    {
        BlockLayer.Show();
        uiController.HideBtns();
        uiController.HideFirstBar();
        yield return new WaitForSeconds(2f);
        AudioManager.Instance.PlaySoundEffect("lv6/Knocking_01");
        AudioManager.Instance.PlayBgMusic(storyController.bgm);
        yield return new WaitForSeconds(2.5f);
        BlockLayer.Remove();
        StartStory();
    }

    /// <summary>
    /// Saves the completion count, then blocks input for 2.5 s of particles. The popup's OnComplete
    /// chains the teaser.
    /// </summary>
    public IEnumerator ShowLevelComplete()
    {
        BlockLayer.Show();
        yield return new WaitForSeconds(.5f);
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        levelfinishParticle.Play();
        UnlockManager.instance.SaveLvCompleteCount();
        yield return new WaitForSeconds(2f);
        BlockLayer.Remove();
        var presentPop = BasePopUp.Show<PresentPopupController>("PresentPopup");
        presentPop.autoMap = false;
        presentPop.OnComplete = () =>
        {
            StartCoroutine(ShowNextStory());
        };
    }

    /// <summary>
    /// Each teaser line types with DOText while the typing sound plays, and the sound stops when
    /// typing completes. Each wait is a little longer than its line; the first types for 1.9 s
    /// inside a 3 s wait.
    /// </summary>
    IEnumerator ShowNextStory()
    {
        nextStory.gameObject.SetActive(true);
        nextStory.SetAsLastSibling();
        // Fades the backdrop to full alpha and waits for the fade before any text.
        yield return nextStory.Find("Bg").GetComponent<Image>().DOFade(1, .5f).WaitForCompletion();
        Text text = nextStory.GetComponentInChildren<Text>();
        yield return new WaitForSeconds(.5f);
        AudioManager.Instance.PlayMusic("UI/Type");
        text.DOText("Next on Secret High School.", 1.9f)
            .OnComplete(() => { AudioManager.Instance.StopMusicByPath("UI/Type"); });
        AudioManager.Instance.PlaySoundEffect("lv6/next1");
        yield return new WaitForSeconds(3f);
        // Cleared so each line types from an empty field, not from the previous line.
        text.text = string.Empty;
        AudioManager.Instance.PlayMusic("UI/Type");
        text.DOText("\"Zac, I thought about my past with Spencer for the whole evening. I think I need closure with him. I am sorry I got you involved.\"", 7.8f)
            .OnComplete(() => { AudioManager.Instance.StopMusicByPath("UI/Type"); });
        AudioManager.Instance.PlaySoundEffect("lv6/next2");
        yield return new WaitForSeconds(9f);
        text.text = string.Empty;
        AudioManager.Instance.PlayMusic("UI/Type");
        text.DOText("\"Werewolves? There're werewolves in town?\"", 2.8f)
            .OnComplete(() => { AudioManager.Instance.StopMusicByPath("UI/Type"); });
        AudioManager.Instance.PlaySoundEffect("lv6/next3");
        yield return new WaitForSeconds(4f);
        text.text = string.Empty;
        AudioManager.Instance.PlayMusic("UI/Type");
        text.DOText("More secrets of their love story will be revealed. Stay tuned for our next app!", 4.8f)
            .OnComplete(() => { AudioManager.Instance.StopMusicByPath("UI/Type"); });
        AudioManager.Instance.PlaySoundEffect("lv6/next4");
        yield return new WaitForSeconds(5f);
        Loading.Create("MapPage");
    }

    /// <summary>
    /// Destroys the view and loaded assets before starting the story. OnPreloaded is subscribed
    /// before StartPreLoad, so the handler is in place when preloading finishes.
    /// </summary>
    void StartStory()
    {
        Destroy(viewController.gameObject);
        DestroyLoaded();
        storyController.gameObject.SetActive(true);
        BlockLayer.Show();
        storyController.OnPreloaded += () => {
            BlockLayer.Remove();
            storyController.StartCoroutine(storyController.ShowAnim());
        };
        storyController.StartPreLoad();
    }
}
