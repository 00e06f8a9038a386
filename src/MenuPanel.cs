/// <summary>
/// The menu panels whose open state UiMenuController keeps.
/// </summary>
public class MenuPanel
{
	public enum Type { Tavern, Tavern_Quest_Reward, Confirmation, PurchaseBundle, LevelDetail }
}
