/// <summary>
/// What the save file holds: the coins, the unlocked quests and the unlocked unit recruits.
/// </summary>
public class SaveSlot
{
	public int coins;
	public UnlockedQuest[] unlockedQuests;
	public UnlockedUnit[] unlockedUnits;

	public class UnlockedQuest
	{
		public string id;
		public bool claimed;
	}

	public class UnlockedUnit
	{
		public PlayerController.ClassType classType;
		public bool owned;
	}
}
