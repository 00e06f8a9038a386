/// <summary>
/// A tab button with a highlight sprite shown while its tab is selected.
/// </summary>
public class UiButtonCustomController : UiButtonController
{
	public UISprite highlight;
}
