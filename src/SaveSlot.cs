/// <summary>
/// What the save file holds: the coins, the unlocked quests, the unlocked unit recruits and the
/// activated upgrades.
/// </summary>
public class SaveSlot
{
	public int coins;
	public UnlockedQuest[] unlockedQuests;
	public UnlockedUnit[] unlockedUnits;
	public UpgradeFacilityManager.UpgradeItem[] activatedUpgrades = new UpgradeFacilityManager.UpgradeItem[0];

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
