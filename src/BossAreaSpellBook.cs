using UnityEngine;

/// <summary>
/// A boss's area book: the boss channels (channelingAnimationName), then strikes where it stands.
/// </summary>
public class BossAreaSpellBook : AreaSpellBook
{
	[SerializeField]
	protected string channelingAnimationName = string.Empty;

	/// <summary>
	/// Places the prefab's spell at the caster, where a leaping boss has landed, and starts it.
	/// </summary>
	protected BaseSpell InstantiateAreaSpell(CastSpellInfo castSpellInfo, AreaSpell _prefab)
	{
		BaseSpell spell = ObjectPoolController.Instantiate(_prefab.gameObject).GetComponent<BaseSpell>();
		spell.CachedTransform.position = castSpellInfo.caster.position;
		castSpellInfo.currentSpell = spell;
		spell.StartCoroutine(spell.Activate(castSpellInfo));
		return spell;
	}
}
