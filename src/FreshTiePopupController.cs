/// <summary>
/// The tie popup: the tie picked (B0, P0, PP0 or Y0) goes on Zac.
/// </summary>
public class FreshTiePopupController : BasePopUp {
	public void OnSelectTie (string tieName)
	{
		FreshenupPageManager.Instance.viewController.TieComplete (tieName);
		Close ();
	}
}
