using System;
using UnityEngine;

/// <summary>
/// An enemy. It is enabled when it enters the scene and joins the fight once activated; at 0
/// health it disables itself and so leaves the enemy lists.
/// </summary>
public class EnemyController : CachedTransformObject
{
	public enum ClassType
	{
		Goblin,
		Troll,
		TrollWarlord,
		Worzul,
		Morguk,
		RingMaster,
	}

	public enum State
	{
		Idle,
		Walk,
	}

	[Serializable]
	public class EnemyDetail
	{
		public float						health					= 100f;
		public float						baseAccuracy			= 100f;
		/// <summary>
		/// Added to baseAccuracy; ailments such as the fume's blind set it.
		/// </summary>
		public float						modAccuracy;
	}

	#region Static lists
	static BetterList<EnemyController>		enabledEnemies			= new BetterList<EnemyController>();
	static BetterList<EnemyController>		activeEnemies			= new BetterList<EnemyController>();

	/// <summary>
	/// Enabled enemies that have been activated.
	/// </summary>
	public static BetterList<EnemyController> GetActiveEnemies()
	{
		return activeEnemies;
	}

	/// <summary>
	/// Enabled enemies, activated or not.
	/// </summary>
	public static BetterList<EnemyController> GetEnabledEnemies()
	{
		return enabledEnemies;
	}
	#endregion

	#region Fields
	public ClassType						classType;
	public CombatType						combatType;
	public EnemyDetail						enemyDetail				= new EnemyDetail();
	/// <summary>
	/// Plays the enemy's own clips, named after its states ("Idle", "Walk").
	/// </summary>
	public tk2dSpriteAnimator				animator;
	/// <summary>
	/// Plays ailment clips such as "Blind" over the enemy; hidden while none applies.
	/// </summary>
	public tk2dSpriteAnimator				ailmentAnimator;
	[SerializeField] bool					hideFromMobileAttacker;

	bool									isImmortal;
	bool									modIsUnitAttackAble		= true;
	#endregion

	public event Action<EnemyController>			OnTapCollider;
	/// <summary>
	/// Raised with the trigger's name when a wave trigger of the scene fires.
	/// </summary>
	public event Action<EnemyController, string>	OnWaveTriggeredEvent;

	#region Properties
	public State CurrentState { get; private set; }
	public bool IsActivated { get; private set; }
	/// <summary>
	/// Cleared by boss spells while the boss must not be targeted.
	/// </summary>
	public bool ModIsUnitAttackAble
	{
		get { return modIsUnitAttackAble; }
		set { modIsUnitAttackAble = value; }
	}
	/// <summary>
	/// Mobile attackers leave the enemy alone, e.g. an unseen trap, until it is revealed.
	/// </summary>
	public bool HideFromMobileAttacker
	{
		get { return hideFromMobileAttacker; }
		set { hideFromMobileAttacker = value; }
	}
	public bool IsDead { get { return enemyDetail.health <= 0; } }
	public bool IsAttackable { get { return enabled && IsDead == false && ModIsUnitAttackAble; } }
	public bool IsBoss { get { return classType != ClassType.Goblin && classType != ClassType.Troll; } }
	#endregion

	public float GetCurrentHp()
	{
		return enemyDetail.health;
	}

	/// <summary>
	/// Puts the enemy in _state and into the fight. _revealed also shows it to mobile attackers.
	/// </summary>
	public void ActivateEnemy(State _state, bool _revealed)
	{
		CurrentState						= _state;
		IsActivated							= true;
		if (_revealed) HideFromMobileAttacker = false;
		if (enabled) Helper.AddOnce(activeEnemies, this);
	}

	/// <summary>
	/// An immortal enemy's health does not stay below 1, whatever lowered it.
	/// </summary>
	public void SetImmortal(bool _isImmortal)
	{
		isImmortal							= _isImmortal;
	}

	/// <summary>
	/// Turns the enemy, flipping its x scale, to face _target.
	/// </summary>
	public void SetFacingScale(Vector3 _target)
	{
		Vector3 _scale						= CachedTransform.localScale;
		_scale.x							= Mathf.Abs(_scale.x);
		if (_target.x < CachedTransform.position.x) _scale.x = -_scale.x;
		CachedTransform.localScale			= _scale;
	}

	/// <summary>
	/// Drops the clip a spell forced on the enemy: the clip of its state plays again.
	/// </summary>
	public void ForceClearAnimName()
	{
		animator.Play(CurrentState.ToString());
	}

	public void EnableAilmentSprite(bool _isEnable)
	{
		Helper.SetActive(ailmentAnimator.Sprite, _isEnable);
	}

	public void PlayAilmentAnim(string _name)
	{
		Helper.PlayOnce(ailmentAnimator, _name);
	}

	/// <summary>
	/// Raises OnWaveTriggeredEvent on every active enemy; the scene calls it when a wave trigger
	/// fires.
	/// </summary>
	public static void TriggerWave(string _triggerName)
	{
		for (int i = 0; i < activeEnemies.size; i++)
		{
			EnemyController _enemy			= activeEnemies[i];
			if (_enemy.OnWaveTriggeredEvent != null) _enemy.OnWaveTriggeredEvent(_enemy, _triggerName);
		}
	}

	/// <summary>
	/// Sent by spells that move the enemy away: units attacking it stop.
	/// </summary>
	void ResetTarget()
	{
		for (int i = 0; i < PlayerController.EnabledPlayers.size; i++)
		{
			PlayerController _player		= PlayerController.EnabledPlayers[i];
			if (_player.CurTarget == CachedTransform) _player.CurTarget = null;
		}
	}

	/// <summary>
	/// Sent by spells that move the enemy away: units holding it let it go and look for it anew.
	/// </summary>
	void ClearSurroundPoints()
	{
		for (int i = 0; i < PlayerController.EnabledPlayers.size; i++)
		{
			PlayerController.EnabledPlayers[i].RemoveFromHandlingEnemies(this);
		}
	}

	//	MonoBehaviour's functions
	protected void OnEnable()
	{
		enabledEnemies.Add(this);
		if (IsActivated) activeEnemies.Add(this);
	}

	protected void OnDisable()
	{
		enabledEnemies.Remove(this);
		activeEnemies.Remove(this);
	}

	protected void Update()
	{
		if (isImmortal && enemyDetail.health < 1) enemyDetail.health = 1;
		if (IsDead) enabled = false;
	}

	/// <summary>
	/// The player's tap on the enemy's collider.
	/// </summary>
	void OnMouseDown()
	{
		if (OnTapCollider != null) OnTapCollider(this);
	}
}
