using UnityEngine;
using System.Collections;

/// <summary>
/// Brings enemy spawns into play: each enemy of a spawn is made from its class's prefab at the
/// spawn's position, named after the spawn, and activated walking.
/// </summary>
public class PathPointController : MonoBehaviour
{
	private static PathPointController pathPoints;

	/// <summary>
	/// An endless spawn starts at once and, once all its enemies are dead, is handed back through
	/// EndlessModeHandler.RemoveFromSpawnedList under its name. Other spawns wait their
	/// activeDelayTime first.
	/// </summary>
	public static void SpawnEnemyOne(EnemySpawn _spawn, bool _endless)
	{
		pathPoints.StartCoroutine(pathPoints.Spawn(_spawn, _endless));
	}

	private IEnumerator Spawn(EnemySpawn _spawn, bool _endless)
	{
		if(!_endless && _spawn.activeDelayTime > 0f)
		{
			yield return new WaitForSeconds(_spawn.activeDelayTime);
		}

		EnemyController[] enemies = new EnemyController[_spawn.enemies.Length];
		for(int i = 0; i < enemies.Length; i++)
		{
			GameObject prefab = Resources.Load("Enemies/" + _spawn.enemies[i]) as GameObject;
			GameObject go = Instantiate(prefab, _spawn.position, Quaternion.identity) as GameObject;
			go.name = _spawn.name;
			enemies[i] = go.GetComponent<EnemyController>();
			enemies[i].ActivateEnemy(EnemyController.State.Walk, true);
		}

		if(_endless)
		{
			while(!AllDead(enemies))
			{
				yield return null;
			}
			EndlessModeHandler.Instance.RemoveFromSpawnedList(_spawn.name);
		}
	}

	/// <summary>
	/// A destroyed enemy counts as dead.
	/// </summary>
	private static bool AllDead(EnemyController[] _enemies)
	{
		foreach(EnemyController enemy in _enemies)
		{
			if(enemy != null && !enemy.IsDead)
			{
				return false;
			}
		}
		return true;
	}

	protected void Awake()
	{
		pathPoints = this;
	}
}
