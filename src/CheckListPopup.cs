using UnityEngine;

/// <summary>
/// The page's five steps: container children Step1..Step5, each with a "Tick" shown when that
/// step is done.
/// </summary>
public class CheckListPopup : BasePopUp
{
    protected override void OnStart()
    {
        base.OnStart();
        GamePageManager page = GamePageManager.gamePageInstance;
        bool[] steps = { page.STEP_1, page.STEP_2, page.STEP_3, page.STEP_4, page.STEP_5 };
        for (int i = 0; i < steps.Length; i++)
        {
            container.Find("Step" + (i + 1) + "/Tick").gameObject.SetActive(steps[i]);
        }
    }
}
