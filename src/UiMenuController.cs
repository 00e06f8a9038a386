using UnityEngine;

/// <summary>
/// Menu-wide state: which panels are open (several at once, e.g. a popup over the Tavern), the
/// comic backdrop and the black screen behind popups.
/// </summary>
public class UiMenuController : MonoBehaviour
{
	public UIWidget comicBG;
	public UIWidget blackScreen;
	public float blackScreenAlpha = 0.6f;
	public float fadeTime = 0.3f;

	private static UiMenuController menu;
	private static bool[] openPanels = new bool[System.Enum.GetValues(typeof(MenuPanel.Type)).Length];

	public static UIWidget ComicBG
	{
		get { return menu.comicBG; }
	}

	public static bool PanelIsOpen(MenuPanel.Type _type)
	{
		return openPanels[(int)_type];
	}

	public static void OpenPanel(MenuPanel.Type _type, bool _open = true)
	{
		openPanels[(int)_type] = _open;
	}

	/// <summary>
	/// _keepBlackScreen false also fades the black screen out.
	/// </summary>
	public static void OpenPanel(MenuPanel.Type _type, bool _open, bool _keepBlackScreen)
	{
		OpenPanel(_type, _open);
		if(!_keepBlackScreen)
		{
			menu.FadeBlackScreen(0f);
		}
	}

	public static void BlackScreenFadeIn()
	{
		menu.FadeBlackScreen(menu.blackScreenAlpha);
	}

	private void FadeBlackScreen(float _alpha)
	{
		LeanTween.cancel(blackScreen.cachedGameObject);
		LeanTween.value(blackScreen.cachedGameObject, SetBlackScreenAlpha, blackScreen.alpha, _alpha, fadeTime);
	}

	private void SetBlackScreenAlpha(float _alpha)
	{
		blackScreen.alpha = _alpha;
	}

	protected void Awake()
	{
		menu = this;
		// A new menu starts with every panel closed.
		openPanels = new bool[openPanels.Length];
		blackScreen.alpha = 0f;
	}
}
