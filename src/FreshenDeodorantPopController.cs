/// <summary>
/// The deodorant popup: picking the deodorant puts the spray on the bar.
/// </summary>
public class FreshenDeodorantPopController : BasePopUp {
	public void OnClickDeodorant ()
	{
		FreshenupPageManager.Instance.uiController.DeodorantComplete ();
		Close ();
	}
}
