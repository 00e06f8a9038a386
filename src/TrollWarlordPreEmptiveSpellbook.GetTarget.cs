using UnityEngine;

public partial class TrollWarlordPreEmptiveSpellbook
{
	/// <summary>
	/// The player unit nearest to the warlord within castingRange, struck before it closes in;
	/// with none in range, the target the caller gave.
	/// </summary>
	Transform GetTarget(CastSpellInfo castSpellInfo)
	{
		Vector3 casterPos = castSpellInfo.caster.position;
		Transform target = castSpellInfo.target;
		float nearestDist = Mathf.Infinity;
		foreach (PlayerController player in GOKHelper.GetNearByPlayers(castingRange, casterPos))
		{
			float dist = (player.CachedTransform.position - casterPos).sqrMagnitude;
			if (dist < nearestDist)
			{
				nearestDist = dist;
				target = player.CachedTransform;
			}
		}
		return target;
	}
}
