/// <summary>
/// The unit stat a level-up multiplier scales.
/// </summary>
public enum MultiplierType
{
	Health,
	Attack,
}
