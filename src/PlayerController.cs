using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A player unit: the summoner or one of its followers. A follower whose health reaches 0 stays in
/// the scene as a ghost until it is healed.
/// </summary>
public class PlayerController : CachedTransformObject
{
	public enum ClassType
	{
		Summoner,
		Knight,
		Mage,
		Archer,
		Priest,
		Tanker,
	}

	public enum State
	{
		None,
		WalkWithSummoner,
	}

	#region Static lists
	/// <summary>
	/// Enabled living units, the summoner included.
	/// </summary>
	public static BetterList<PlayerController> EnabledPlayers		= new BetterList<PlayerController>();
	/// <summary>
	/// Enabled living units but the summoner.
	/// </summary>
	public static BetterList<PlayerController> EnabledFollowers		= new BetterList<PlayerController>();
	/// <summary>
	/// Enabled followers that are ghosts.
	/// </summary>
	public static BetterList<PlayerController> GhostFollowers		= new BetterList<PlayerController>();
	#endregion

	#region Fields
	public ClassType						classType;
	[SerializeField] int					level					= 1;
	public int								maxHealth				= 100;
	public float							attack					= 10f;
	/// <summary>
	/// Seconds between two hits on the current target.
	/// </summary>
	public float							attackInterval			= 1f;
	[SerializeField] float					activeAttackRadius		= 30f;
	/// <summary>
	/// Enemies the unit takes on at once; also the number of its surround points.
	/// </summary>
	[SerializeField] int					maxHandlingEnemies		= 1;

	int										health;
	Vector3									currentBattlePoint;
	BetterList<EnemyController>				handlingEnemies			= new BetterList<EnemyController>();
	#endregion

	/// <summary>
	/// Raised every frame while the unit is not a ghost; a mobile attacker looks for targets on it.
	/// </summary>
	public event Action<PlayerController> OnFindEnemyAndAttack;

	#region Properties
	public int Level { get { return level; } }
	public int Health { get { return health; } }
	public bool IsGhost { get; private set; }
	public State CurrentState { get; set; }
	/// <summary>
	/// True while the battle coroutine runs.
	/// </summary>
	public bool IsBattling { get; private set; }
	public Transform CurTarget { get; set; }
	/// <summary>
	/// The spot by the summoner this unit walks to; set when the unit is summoned.
	/// </summary>
	public Transform AssignedSummonSlot { get; set; }
	public BetterList<EnemyController> HandlingEnemies { get { return handlingEnemies; } }
	/// <summary>
	/// Spots around the battle point where the enemies this unit fights stand; null until arranged,
	/// and again once that battle is over.
	/// </summary>
	public Vector3[] SurroundPoints { get; private set; }
	public float ActiveAttackRadius { get { return activeAttackRadius; } }
	public bool HaveSpaceToAttack { get { return HandlingEnemies.size < maxHandlingEnemies; } }

	tk2dBaseSprite _sprite;
	/// <summary>
	/// The unit's sprite, on its own GameObject.
	/// </summary>
	public tk2dBaseSprite Sprite
	{
		get
		{
			if (_sprite == null) _sprite = GetComponent<tk2dBaseSprite>();
			return _sprite;
		}
	}

	SliderController _healthBarSlider;
	/// <summary>
	/// The slider among the unit's children; it shows the health.
	/// </summary>
	public SliderController HealthBarSlider
	{
		get
		{
			if (_healthBarSlider == null) _healthBarSlider = GetComponentInChildren<SliderController>();
			return _healthBarSlider;
		}
	}
	#endregion

	#region Ranges
	/// <summary>
	/// No variant classes ship, so every class has its own spell books.
	/// </summary>
	public static ClassType ClassTypeFix(ClassType _classType)
	{
		return _classType;
	}

	/// <summary>
	/// True when the enemy's box collider reaches into the isometric ellipse of _radius around
	/// _center.
	/// </summary>
	public static bool EnemyColliderIsInRange(EnemyController _enemy, Vector3 _center, float _radius)
	{
		BoxCollider _collider = _enemy.CachedBoxCollider;
		if (_collider != null) _radius += _collider.size.x * 0.5f;
		return AddMaths.IsWithin2dEllipse(_enemy.CachedTransform.position, _center, _radius, _radius * Const.IsoPercentage, true);
	}

	public bool TargetIsInRange(Vector3 _target, Vector3 _origin, float _radius)
	{
		return AddMaths.IsWithin2dEllipse(_target, _origin, _radius, _radius * Const.IsoPercentage, true);
	}

	public bool EnemyIsInRange(EnemyController _enemy, float _radius)
	{
		return EnemyColliderIsInRange(_enemy, CachedTransform.position, _radius);
	}
	#endregion

	#region Health
	/// <summary>
	/// Adds _amount (negative for damage) to the health, kept between 0 and maxHealth. A follower
	/// at 0 turns ghost and lets its targets go; healing a ghost above 0 revives it.
	/// </summary>
	public void IncrementHealth(int _amount)
	{
		health				= Mathf.Clamp(health + _amount, 0, maxHealth);
		bool _isGhost		= health == 0 && classType != ClassType.Summoner;
		if (_isGhost != IsGhost)
		{
			IsGhost			= _isGhost;
			StopBattle();
			UpdateLists(enabled);
		}
		if (HealthBarSlider != null) HealthBarSlider.UpdateSlider(health, maxHealth);
	}

	/// <summary>
	/// Puts the unit in the list its state calls for, or in none when _listed is false.
	/// </summary>
	void UpdateLists(bool _listed)
	{
		EnabledPlayers.Remove(this);
		EnabledFollowers.Remove(this);
		GhostFollowers.Remove(this);
		if (_listed == false) return;

		if (IsGhost)
		{
			GhostFollowers.Add(this);
		}
		else
		{
			EnabledPlayers.Add(this);
			if (classType != ClassType.Summoner) EnabledFollowers.Add(this);
		}
	}
	#endregion

	#region Battle
	public void AddToHandlingEnemies_MobileAttacker(EnemyController _enemy)
	{
		Helper.AddOnce(HandlingEnemies, _enemy);
	}

	public void RemoveFromHandlingEnemies(EnemyController _enemy)
	{
		HandlingEnemies.Remove(_enemy);
	}

	/// <summary>
	/// The enemy of the list nearest to this unit and closer than _maxDist, or null.
	/// </summary>
	public EnemyController GetNearestEnemy(BetterList<EnemyController> _enemies, float _maxDist)
	{
		EnemyController _nearest	= null;
		for (int i = 0; i < _enemies.size; i++)
		{
			float _dist				= Vector3.Distance(_enemies[i].CachedTransform.position, CachedTransform.position);
			if (_dist < _maxDist)
			{
				_maxDist			= _dist;
				_nearest			= _enemies[i];
			}
		}
		return _nearest;
	}

	public void SetCurrentBattlePoint()
	{
		currentBattlePoint			= CachedTransform.position;
	}

	/// <summary>
	/// Spreads maxHandlingEnemies points evenly on a ring of half the attack radius around the
	/// battle point.
	/// </summary>
	public void ArrangeSurroundPoints()
	{
		Vector3[] _points			= Helper.CirclePositions(currentBattlePoint, maxHandlingEnemies, activeAttackRadius * 0.5f);
		// Drops the ring's closing point, which repeats the first.
		Array.Resize(ref _points, maxHandlingEnemies);
		SurroundPoints				= _points;
	}

	public void StartBattleCoroutine()
	{
		StartCoroutine(Battle());
	}

	/// <summary>
	/// Hits CurTarget at once and then every attackInterval while it stays the target, held,
	/// attackable and in range. A target that is no longer attackable is let go at the end.
	/// </summary>
	IEnumerator Battle()
	{
		IsBattling					= true;
		EnemyController _enemy		= CurTarget.GetComponent<EnemyController>();
		while (CurTarget == _enemy.CachedTransform && HandlingEnemies.Contains(_enemy) && _enemy.IsAttackable
			&& EnemyIsInRange(_enemy, activeAttackRadius))
		{
			_enemy.enemyDetail.health	-= attack;
			yield return new WaitForSeconds(attackInterval);
		}

		if (_enemy.IsAttackable == false) RemoveFromHandlingEnemies(_enemy);
		EndBattle();
	}

	void EndBattle()
	{
		CurTarget					= null;
		IsBattling					= false;
		// The fight at the battle point is over: the unit walks with its summoner again.
		if (SurroundPoints != null)
		{
			SurroundPoints			= null;
			CurrentState			= State.WalkWithSummoner;
		}
	}

	/// <summary>
	/// Ends the battle at once and lets every target go.
	/// </summary>
	void StopBattle()
	{
		StopAllCoroutines();
		HandlingEnemies.Clear();
		EndBattle();
	}
	#endregion

	//	MonoBehaviour's functions
	protected void Awake()
	{
		health						= maxHealth;
	}

	protected void OnEnable()
	{
		UpdateLists(true);
	}

	protected void OnDisable()
	{
		UpdateLists(false);
		StopBattle();
	}

	protected void Update()
	{
		if (IsGhost == false && OnFindEnemyAndAttack != null) OnFindEnemyAndAttack(this);
	}
}
