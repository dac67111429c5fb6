/// <summary>
/// The rose popup: giving the rose finishes the rose step.
/// </summary>
public class FreshenupRosePopupController : BasePopUp {
	public void OnClickRose ()
	{
		FreshenupPageManager.Instance.viewController.RoseComplete ();
		Close ();
	}
}
