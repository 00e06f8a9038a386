using UnityEngine;

/// <summary>
/// Base of the yes/no dialogs: a Yes click raises onConfirm with true, a No click with false.
/// </summary>
public class ChoicePanel : SwitchAtlasPanel
{
	public static event System.Action<bool> onConfirm;

	public UiButtonController yesBtn;
	public UiButtonController noBtn;

	/// <summary>
	/// Enables the dialog and pops it open.
	/// </summary>
	protected void Show()
	{
		enabled = true;
		Helper.rescale(CachedTransform, Vector3.one * 0.7f);
		UiOpenCloseController.Open(CachedGameObject, Vector3.one, 0.3f, LeanTweenType.easeOutBack, 0);
	}

	/// <summary>
	/// Hides the dialog at once; disabled, its buttons answer nothing.
	/// </summary>
	protected void Hide()
	{
		LeanTween.cancel(CachedGameObject);
		Helper.rescale(CachedTransform, Vector3.zero);
		enabled = false;
	}

	private void OnYesClick()
	{
		Confirm(true);
	}

	private void OnNoClick()
	{
		Confirm(false);
	}

	private static void Confirm(bool _confirm)
	{
		if(onConfirm != null)
		{
			onConfirm(_confirm);
		}
	}

	protected void OnEnable()
	{
		yesBtn.onButtonClick += OnYesClick;
		noBtn.onButtonClick += OnNoClick;
	}

	protected void OnDisable()
	{
		yesBtn.onButtonClick -= OnYesClick;
		noBtn.onButtonClick -= OnNoClick;
	}
}
