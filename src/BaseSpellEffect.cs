using UnityEngine;
using System.Collections;

/// <summary>
/// What a spell does where it lands: it deals damage (a negative amount heals), plays its clip and
/// goes back to the pool.
/// </summary>
public class BaseSpellEffect : MonoBehaviour
{
	[SerializeField]
	protected int damage;
	[SerializeField]
	protected tk2dSpriteAnimator effectAnimator;
	[SerializeField]
	protected string effectAnimationName = string.Empty;

	Transform target;

	public void Init(Transform _target)
	{
		target = _target;
		if (target != null)
		{
			transform.position = target.position;
		}
	}

	/// <summary>
	/// Run by the book, which waits for the clip to play out.
	/// </summary>
	public IEnumerator Activate(CastSpellInfo info)
	{
		Apply(info);
		yield return new WaitForSeconds(PlayEffect());
		ObjectPoolController.Destroy(gameObject);
	}

	/// <summary>
	/// Called when a projectile lands.
	/// </summary>
	public void ProjectileDoneTweening(CastSpellInfo info)
	{
		Apply(info);
		StartCoroutine(DestroyAfter(PlayEffect()));
	}

	/// <summary>
	/// With an areaOfEffect, every unit of the responding side within it around the target (or
	/// spellTargetLocation) is hit; otherwise the target alone.
	/// </summary>
	void Apply(CastSpellInfo info)
	{
		Vector3 center = target != null ? target.position : info.spellTargetLocation;
		transform.position = center;

		if (info.areaOfEffect > 0f)
		{
			int mask = info.respondingLayer.value;
			if ((mask & (1 << LayerMask.NameToLayer("Enemy"))) != 0)
			{
				foreach (EnemyController enemy in GOKHelper.GetNearbyEnemies(info.areaOfEffect, center))
				{
					HitEnemy(enemy);
				}
			}
			if ((mask & (1 << LayerMask.NameToLayer("Player"))) != 0)
			{
				foreach (PlayerController player in GOKHelper.GetNearByPlayers(info.areaOfEffect, center))
				{
					HitPlayer(player);
				}
			}
		}
		else if (target != null)
		{
			HitEnemy(target.GetComponent<EnemyController>());
			HitPlayer(target.GetComponent<PlayerController>());
		}
	}

	void HitEnemy(EnemyController _enemy)
	{
		if (_enemy != null)
		{
			_enemy.enemyDetail.health -= damage;
		}
	}

	void HitPlayer(PlayerController _player)
	{
		if (_player != null)
		{
			_player.IncrementHealth(-damage);
		}
	}

	/// <summary>
	/// Plays the effect clip, if any, and gives its length.
	/// </summary>
	float PlayEffect()
	{
		if (effectAnimator == null || !Helper.ContainsAnim(effectAnimator, effectAnimationName))
			return 0f;

		effectAnimator.Play(effectAnimationName);
		return Helper.ClipLength(effectAnimator, effectAnimationName);
	}

	IEnumerator DestroyAfter(float _seconds)
	{
		yield return new WaitForSeconds(_seconds);
		ObjectPoolController.Destroy(gameObject);
	}
}
