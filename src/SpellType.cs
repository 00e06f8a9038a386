/// <summary>
/// Where an area spell is placed: Normal at the spell's target location, Aura and Shield on the
/// target (following it), Wave at the caster.
/// </summary>
public enum SpellType
{
	Normal,
	Aura,
	Shield,
	Wave,
}
