/// <summary>
/// A spell that hits every unit of the responding side within info.areaOfEffect of where it
/// stands.
/// </summary>
public class AreaSpell : BaseSpell
{
	protected override void ApplyEffect(CastSpellInfo info)
	{
		CastSpellInfo areaInfo = info.Clone();
		areaInfo.target = null;
		areaInfo.spellTargetLocation = CachedTransform.position;
		base.ApplyEffect(areaInfo);
	}
}
