using UnityEngine;
using System.Collections;

/// <summary>
/// A boss burrows, travels underground to a point around the summoner and surfaces there, immortal
/// on the way.
/// </summary>
public class BossTunnelSpellBook : BaseSpellBook
{
	/// <summary>
	/// Directions from the summoner to the points the boss surfaces at.
	/// </summary>
	[SerializeField]
	protected Vector3[] dirs = new Vector3[] {new Vector3(1, 0, 0), new Vector3(0, 0, 1),
		new Vector3(-1, 0, 0), new Vector3(0, 0, -1)};
	/// <summary>
	/// Distance from the summoner to each point.
	/// </summary>
	[SerializeField]
	protected float travelDist = 20f;
	/// <summary>
	/// Units a second underground.
	/// </summary>
	[SerializeField]
	protected float tunnelSpeed = 20f;

	protected LTDescr bossMoveTween;

	/// <summary>
	/// One pass: the burrow clip (animationName), the move to GetTargetLocation, and the boss back
	/// at the surface when it ends. The boss stays immortal until the caller lets it go.
	/// </summary>
	protected IEnumerator DoTunnelSpell(CastSpellInfo castSpellInfo, EnemyController boss)
	{
		tk2dSpriteAnimator animator = castSpellInfo.animator;
		boss.SetImmortal(true);

		if (animator != null && animator.GetClipIdByName(animationName) != -1)
		{
			animator.Play(animationName);
			yield return new WaitForSeconds(Helper.ClipLength(animator, animationName));
		}

		Transform bossTransform = boss.CachedTransform;
		Vector3 startPos = bossTransform.position;
		Vector3 targetPos = GetTargetLocation(castSpellInfo);
		float travelTime = Vector3.Distance(startPos, targetPos) / tunnelSpeed;

		bossMoveTween = LeanTween.value(boss.CachedGameObject, (float t) =>
		{
			bossTransform.position = Vector3.Lerp(startPos, targetPos, t);
		}, 0f, 1f, travelTime);
		yield return new WaitForSeconds(travelTime);

		bossTransform.position = targetPos;
	}

	/// <summary>
	/// The point around the summoner nearest to the caster.
	/// </summary>
	protected virtual Vector3 GetTargetLocation(CastSpellInfo info)
	{
		Vector3 summonerPos = SummonerController.Get.CachedTransform.position;
		Vector3 nearest = Vector3.zero;
		float nearestDist = Mathf.Infinity;
		for (int i = 0; i < dirs.Length; i++)
		{
			Vector3 location = dirs[i].normalized * travelDist + summonerPos;
			float dist = (location - info.caster.position).sqrMagnitude;
			if (dist < nearestDist)
			{
				nearestDist = dist;
				nearest = location;
			}
		}
		return nearest;
	}
}
