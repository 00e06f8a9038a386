/// <summary>
/// The "not enough coins" dialog; its answer goes out through ChoicePanel.onConfirm.
/// </summary>
public class NotEnoughResourcePanel : ChoicePanel
{
	private static NotEnoughResourcePanel panel;

	public static void Close()
	{
		panel.Hide();
	}

	protected void Awake()
	{
		panel = this;
		Hide();
	}
}
