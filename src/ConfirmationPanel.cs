/*
 * Drives the recruit dialog through static calls on the one instance Awake stores: SetupUI fills
 * the localized question and price, then Open and Close show or hide it and mark the Confirmation
 * menu panel open or closed.
 */
using UnityEngine;

/// <summary>
/// The "recruit this unit?" dialog; its answer goes out through ChoicePanel.onConfirm.
/// </summary>
public class ConfirmationPanel : ChoicePanel
{
	public UILabel message;
	public UILabel price;

	/// <summary>
	/// Unset until Awake runs, so every static method needs the dialog loaded first.
	/// </summary>
	private static ConfirmationPanel confirmation;

	public static void SetupUI(GameData.UnitRecruit _recruit, AtlasType _atlas)
	{
		confirmation.SwitchAtlas(_atlas);
		confirmation.message.text = LocalizationManager.Instance.GetLocalizedText(
			"Recruit "+GOKHelper.GetUnitPurchaseDisplayName(_recruit.classType)+"?");
		confirmation.price.text = _recruit.price.ToString();
	}

	public static void Open()
	{
		confirmation.Show();
		UiMenuController.OpenPanel(MenuPanel.Type.Confirmation);
	}

	public static void Close()
	{
		confirmation.Hide();
		UiMenuController.OpenPanel(MenuPanel.Type.Confirmation, false);
	}

	protected void Awake()
	{
		confirmation = this;
		Hide();
	}
}
