using UnityEngine;
using System.Collections;

/// <summary>
/// A spell that stays in the field for a while (a totem, an aura, a strike): it applies its effect
/// when it starts, lasts its duration, then goes back to the pool.
/// </summary>
public class BaseSpell : CachedTransformObject
{
	[SerializeField]
	protected BaseSpellEffect spellEffectPrefab;
	[SerializeField]
	protected float duration = 1f;

	/// <summary>
	/// The spell's whole life; run on the spell itself, so it outlives the book that placed it.
	/// </summary>
	public IEnumerator Activate(CastSpellInfo info)
	{
		if (spellEffectPrefab != null)
		{
			ApplyEffect(info);
		}
		yield return new WaitForSeconds(duration);
		DestroySpell();
	}

	/// <summary>
	/// Ends the spell now. A spell already back in the pool is left alone.
	/// </summary>
	public void DestroySpell()
	{
		if (CachedGameObject.activeSelf)
		{
			ObjectPoolController.Destroy(CachedGameObject);
		}
	}

	/// <summary>
	/// The effect on the info's target (or around it, with an areaOfEffect).
	/// </summary>
	protected virtual void ApplyEffect(CastSpellInfo info)
	{
		BaseSpellEffect spellEffect = ObjectPoolController.Instantiate(spellEffectPrefab.gameObject).GetComponent<BaseSpellEffect>();
		spellEffect.Init(info.target);
		spellEffect.ProjectileDoneTweening(info);
	}
}
