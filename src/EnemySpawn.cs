using UnityEngine;

/// <summary>
/// A group of enemies that enter together at one position, activeDelayTime seconds after the
/// spawn is started.
/// </summary>
[System.Serializable]
public class EnemySpawn
{
	public string name;
	public float activeDelayTime;
	/// <summary>
	/// One entry per enemy; a class listed twice spawns twice.
	/// </summary>
	public EnemyController.ClassType[] enemies;
	public Vector3 position;
}
