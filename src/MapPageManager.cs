using UnityEngine;

/// <summary>
/// The level map page: sets up its UI and view once the pictures are loaded, then shows them when
/// the loading layer goes.
/// </summary>
public class MapPageManager : GamePageManager
{
    public static MapPageManager Instance;

    [Space]
    public MapUIController uiController;
    public MapPageViewController viewController;

    void Awake()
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
        uiController.StartCoroutine(uiController.ShowUI());
        viewController.StartCoroutine(viewController.ShowAnim());
    }
}
