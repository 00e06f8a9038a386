/// <summary>
/// The upgrades bought at the upgrade facility; which ones are activated is kept in the save.
/// </summary>
public class UpgradeFacilityManager : Singleton<UpgradeFacilityManager>
{
	/// <summary>
	/// SKILLA_n is level n of the summoner's heal, up to GameController.MaxUpgradeLevelCH.
	/// </summary>
	public enum UpgradeItem
	{
		SKILLA_1,
		SKILLA_2,
		SKILLA_3,
	}

	public bool IsUpgradeActivated(UpgradeItem _item)
	{
		return System.Array.IndexOf(SaveDataController.Instance.Slot.activatedUpgrades, _item) >= 0;
	}
}
