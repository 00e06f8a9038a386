/// <summary>
/// The unit stat a level-up setting changes.
/// </summary>
public enum UpgradeType
{
	Health,
	Attack,
	AttackSpeed,
	AttackRange,
}
