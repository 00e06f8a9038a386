using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps its enemy unseen: transparent and hidden from mobile attackers, except for detectedTime
/// seconds after a detection skill finds it.
/// </summary>
public class PassiveSkill_Invisibility : MonoBehaviour
{
	/// <summary>
	/// Enabled invisible enemies.
	/// </summary>
	public static List<PassiveSkill_Invisibility> invisibleEnemies		= new List<PassiveSkill_Invisibility>();

	public float							detectedTime			= 5f;

	EnemyController							enemy;

	public bool IsDetected { get; private set; }

	/// <summary>
	/// Shows the enemy for detectedTime seconds. IsDetected is set at once, so a detector does not
	/// start it twice.
	/// </summary>
	public IEnumerator Detected()
	{
		Show(true);
		yield return new WaitForSeconds(detectedTime);
		Show(false);
	}

	void Show(bool _isShown)
	{
		IsDetected							= _isShown;
		enemy.HideFromMobileAttacker		= _isShown == false;
		enemy.animator.Sprite.setColorA(_isShown ? 1f : 0f);
	}

	//	MonoBehaviour's functions
	protected void Awake()
	{
		enemy								= GetComponent<EnemyController>();
	}

	protected void OnEnable()
	{
		invisibleEnemies.Add(this);
		Show(false);
	}

	protected void OnDisable()
	{
		invisibleEnemies.Remove(this);
	}
}
