/// <summary>
/// How an enemy fights. Traps wait unseen until they are activated.
/// </summary>
public enum CombatType
{
	Melee,
	Trap,
}
