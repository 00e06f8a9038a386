using System.Collections.Generic;

/// <summary>
/// The upgrades bought at the upgrade facility, kept in the scene's activatedUpgrades list.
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

	public List<UpgradeItem>				activatedUpgrades		= new List<UpgradeItem>();

	public bool IsUpgradeActivated(UpgradeItem _item)
	{
		return activatedUpgrades.Contains(_item);
	}

	public void ActivateUpgrade(UpgradeItem _item)
	{
		Helper.AddOnce(activatedUpgrades, _item);
	}
}
