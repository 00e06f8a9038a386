using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Places an area spell (a totem, a strike) at the spell's target location, or at the caster for a
/// self cast, and finishes at once; the spell lives on by itself.
/// </summary>
public class AreaSpellBook : BaseSpellBook
{
	[SerializeField]
	protected AreaSpell areaSpellPrefab;

	/// <summary>
	/// The spell placed by the last cast.
	/// </summary>
	public BaseSpell CurrentAreaSpell { get; private set; }

	public override IEnumerator Activate(CastSpellInfo castSpellInfo, Action<StaffErrorInfo> OnErrorCallBack)
	{
		// Read before GenerateCastSpellInfo sets the book's own selfCast in the info: a caller
		// clears it to place the spell at spellTargetLocation.
		bool atCaster = selfCast || castSpellInfo.selfCast;

		castSpellInfo = GenerateCastSpellInfo(castSpellInfo);
		if (!AbleToCastSpell(castSpellInfo, OnErrorCallBack)) yield break;
		if (coolDown > 0f)
		{
			isCoolDowning = true;
		}
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}

		OnCastingSpellEvent();

		AreaSpell spell = ObjectPoolController.Instantiate(areaSpellPrefab.gameObject).GetComponent<AreaSpell>();
		spell.CachedTransform.position = atCaster ? castSpellInfo.caster.position : castSpellInfo.spellTargetLocation;
		castSpellInfo.currentSpell = spell;
		CurrentAreaSpell = spell;
		spell.StartCoroutine(spell.Activate(castSpellInfo));

		yield return StartCoroutine(ActivateBaseSpellBook(castSpellInfo, OnErrorCallBack, true));
	}
}
