/*
 * Reveals hidden threats near a unit: enemy traps, invisible enemies and troll trap plants. The
 * two EnemyIsNear methods only answer whether something is within `detectionRadius`. DetectionMode
 * actually reveals targets and shows a "Detected" message. Revealed enemy traps are kept in a
 * static list shared by every instance. That list lets later calls skip traps already found and
 * report a trap as near at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class PassiveSkill_Detection : CachedTransformObject
{
	public float				detectionRadius				= 30;

	/// <summary>
	/// Static and shared: Awake creates it only if it is null, and destroying any instance clears
	/// and nulls it for all.
	/// </summary>
	static BetterList<EnemyTrapController>
								detectedTraps;

	public bool EnemyIsNear_Trap(PlayerController _player)
	{
		if (GameController.GameStarted == false) return false;

		//	If it's one of the traps that already be detected, return true;
		if (detectedTraps.size > 0)
		{
			return true;
		}

		BetterList<EnemyTrapController> _traps	= EnemyTrapController.GetEnemyTraps();
		if (_traps != null && _traps.size > 0)
		{
			for (int i = 0; i < _traps.size; i++)
			{
				EnemyTrapController _trap	= _traps[i];
				if (_player.TargetIsInRange(_trap.transform.position, CachedTransform.position, detectionRadius))
				{
					return true;
				}
			}
		}

		return false;
	}

	public bool EnemyIsNear_Invisible(PlayerController _player)
	{
        if (GameController.GameStarted == false) return false;

        List<PassiveSkill_Invisibility> _invisibleEnemies = PassiveSkill_Invisibility.invisibleEnemies;
        if (_invisibleEnemies != null && _invisibleEnemies.Count > 0)
		{
            for (int i = 0; i < _invisibleEnemies.Count; i++)
			{
                PassiveSkill_Invisibility _skill = _invisibleEnemies[i];
                // Invisible enemies that are already detected are not counted.
                if (_skill.IsDetected == false)
				{
                    if (_player.TargetIsInRange(_skill.transform.position, CachedTransform.position, detectionRadius))
					{
                        return true;
					}
				}
			}
		}
		return false;
	}

	public void DetectionMode(PlayerController _player)
	{
        if (GameController.GameStarted == false) return;

            BetterList<EnemyTrapController> _traps	= EnemyTrapController.GetEnemyTraps();
            if (_traps != null && _traps.size > 0)
            {
                //	Remove any traps that are already dead and still in the detectedTraps list
                if (detectedTraps.size > 0)
                {
                    // Removes at most one stale entry per call, and the break stops the loop right
                    // after RemoveAt shifts the indices.
                    for (int i = 0; i < detectedTraps.size; i++)
                    {
                        EnemyTrapController _trap = detectedTraps[i];
                        if (_trap == null || _trap.IsDead == true || _trap.enabled == false)
                        {
                            detectedTraps.RemoveAt(i);
                            break;
                        }
                    }
                }

                // Reveals at most one new trap per call. Traps that are dead, at zero health,
                // already activated or already listed are skipped.
                foreach (EnemyTrapController _trap in _traps)
                {
                    if (_trap.IsDead == true || _trap.enemyDetail.health <= 0 || _trap.IsActivated == true) continue;
                    if (detectedTraps.Contains(_trap)) continue;
                    if (_player.TargetIsInRange(_trap.transform.position, CachedTransform.position, detectionRadius))
                    {
                        DisplayDetectedIcon(_player);
                        _trap.ActivateEnemy(_trap.CurrentState, true);
                        Helper.AddOnce<EnemyTrapController>(detectedTraps, _trap);
                        break;
                    }
                }
            }
            else
            {
                // When no traps exist at all, the detected list is emptied.
                if (detectedTraps.size > 0)
                {
                    detectedTraps.Clear();
                }
            }


            List<PassiveSkill_Invisibility> _invisibleEnemies = PassiveSkill_Invisibility.invisibleEnemies;
            if (_invisibleEnemies != null && _invisibleEnemies.Count > 0)
            {
                for (int i = 0; i < _invisibleEnemies.Count; i++)
                {
                    PassiveSkill_Invisibility _skill = _invisibleEnemies[i];
                    // Every undetected invisible enemy in range is revealed in the same call, by
                    // starting the coroutine on that enemy's own component.
                    if (_player.TargetIsInRange(_skill.transform.position, CachedTransform.position, detectionRadius))
                    {
                        if (_skill.IsDetected == false)
                        {
                            DisplayDetectedIcon(_player);
                            _skill.StartCoroutine(_skill.Detected());
                        }
                    }
                }
            }

            BetterList<TrollTrapController> _trapPlants = TrollTrapController.ActiveTraps;
            if (_trapPlants != null && _trapPlants.size > 0)
            {
                foreach (TrollTrapController _plant in _trapPlants)
                {
                    if (_player.TargetIsInRange(_plant.CachedTransform.position, CachedTransform.position, detectionRadius))
                    {
                        // Each plant is revealed only once, because setting IsActivated blocks a
                        // repeat message.
                        if (!_plant.IsActivated)
                        {
                            DisplayDetectedIcon(_player);
                            _plant.IsActivated = true;
                        }
                    }
                }
            }
	}

	void DisplayDetectedIcon(PlayerController _player)
	{
		// The sound name is built from the unit's class type. The message is placed 5 units along
		// Z from its health bar.
		MainController.PlayAudio_SoundEffect("SFX_" + _player.classType + "_Reveal");
        HitDisplayController.DisplayHitMessage(_player.HealthBarSlider.CachedTransform.position + new Vector3(0, 0, 5), 
			_player.Sprite.SortingOrder, HitDisplayController.HitMessage.Detected, CachedTransform);
	}

	//	MonoBehaviour's functions
	protected void Awake()
	{
		if (detectedTraps == null) detectedTraps								= new BetterList<EnemyTrapController>();
	}

	protected void OnDestroy()
	{
		if (detectedTraps != null)
		{
			detectedTraps.Clear();
			detectedTraps		= null;
		}
	}
}
