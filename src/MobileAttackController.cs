/*
 * Gives a summoned unit its target search while it walks with the summoner. The PlayerController's
 * OnFindEnemyAndAttack event triggers the search, and the handler is subscribed only while this
 * component is enabled. The unit picks up one enemy in range, drops any that left its attack
 * radius, and starts battle against the nearest remaining one.
 */
using System.Collections.Generic;
using UnityEngine;

public class MobileAttackController : MonoBehaviour
{
	PlayerController playerCont;
	PassiveSkill_Detection _detectionSkill;
	Transform thisTransform;

    PassiveSkill_Detection DetectionSkill
    {
        get
        {
            if (_detectionSkill == null)
            {
                _detectionSkill = GetComponent<PassiveSkill_Detection>();
            }
            return _detectionSkill;
        }
    }

	/// <summary>
	/// Acts only in the WalkWithSummoner state. Every other state falls through unchanged.
	/// </summary>
	void StateSwitch_Unit_FindEnemyAndAttack()
	{
		
		if (playerCont == null) return;
		switch (playerCont.CurrentState)
		{
		case PlayerController.State.WalkWithSummoner:
			{
				//	Player is a little bit distinctive with the surroundPoints,
				//	So need a different way to check.
				if (playerCont.IsBattling)
				{
					// Once the summoner is engaged, the unit leaves the walk state and sets up its
					// battle point and surround points if it has none.
					if (SummonerController.IsEngaged)
					{
						playerCont.CurrentState		= PlayerController.State.None;
						if (playerCont.SurroundPoints == null)
						{
							playerCont.SetCurrentBattlePoint();
							playerCont.ArrangeSurroundPoints();
						}
					}
				}
				else
				{
					float _radius	= Const.ColRadius;
					// Equal radii make the ellipse a circle of Const.ColRadius around the assigned
					// summon slot.
					bool _inRange	= AddMaths.IsWithin2dEllipse(playerCont.AssignedSummonSlot.transform.position, thisTransform.position, _radius, _radius, true);
					if (_inRange)
					{
						if (playerCont.HandlingEnemies.size < 1)
						{
                            // Searches active enemies first and then enabled ones. Each pass stops
                            // after one enemy is taken, so the second pass adds nothing if the
                            // first found one.
                            FindTargets(EnemyController.GetActiveEnemies());
                            FindTargets(EnemyController.GetEnabledEnemies());
						}

						if (playerCont.HandlingEnemies.size > 0)
						{
							// Out-of-range enemies are collected first and removed afterwards, so
							// HandlingEnemies is not changed while it is being indexed.
							List<EnemyController> _handlingsToRemove	= new List<EnemyController>();
							for (int i = 0; i < playerCont.HandlingEnemies.size; i++)
							{
								EnemyController _handling = playerCont.HandlingEnemies[i];
								bool _match = playerCont.EnemyIsInRange(_handling, playerCont.ActiveAttackRadius);
								if (_match == false) Helper.AddOnce<EnemyController>(_handlingsToRemove, _handling);
							}

							if (_handlingsToRemove.Count > 0)
							{
								for (int i = 0; i < _handlingsToRemove.Count; i++)
								{
									playerCont.RemoveFromHandlingEnemies(_handlingsToRemove[i]);
								}
							}
						}
						
						if (playerCont.HandlingEnemies.size > 0)
						{
							// Passing an infinite distance means any handled enemy can be picked
							// as the nearest.
							EnemyController _nearest = playerCont.GetNearestEnemy(playerCont.HandlingEnemies, Mathf.Infinity);
							if (_nearest != null)
							{
								playerCont.CurTarget		= _nearest.CachedTransform;
								playerCont.StartBattleCoroutine();
							}
						}
					}
				}
			}
			break;
		}
	}

	/// <summary>
	/// Does nothing unless the unit has space to attack.
	/// </summary>
	void FindTargets(BetterList<EnemyController> _enemies)
	{
		if (playerCont.HaveSpaceToAttack)
		{
			if (_enemies != null && _enemies.size > 0)
			{
				for (int i = 0; i < _enemies.size; i++)
				{
					EnemyController _handling = _enemies[i];
					if (_handling.combatType == CombatType.Trap)
					{
						// Traps that are not yet activated are skipped unless a detection
						// component is present on this object.
						if (_handling.IsActivated == false && DetectionSkill == null) continue;
					}
                    if (_handling.IsAttackable && !_handling.HideFromMobileAttacker)
                    {
                        bool _match = playerCont.EnemyIsInRange(_handling, playerCont.ActiveAttackRadius);
                        if (_match) playerCont.AddToHandlingEnemies_MobileAttacker(_handling);
                    }
					if (playerCont.HandlingEnemies.size >= 1) break;
				}
			}
		}
	}
	
	//	MonoBehaviour's function
	protected void Awake()
	{
		thisTransform				= transform;
		playerCont					= GetComponent<PlayerController>();
	}

	void OnEnable()
	{
		playerCont.OnFindEnemyAndAttack			+= OnFindEnemyAndAttack;
	}

	void OnDisable()
	{
		playerCont.OnFindEnemyAndAttack			-= OnFindEnemyAndAttack;
	}

	void OnFindEnemyAndAttack(PlayerController playerController)
	{
		StateSwitch_Unit_FindEnemyAndAttack();
	}
	
}
