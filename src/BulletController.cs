/*
 * Pools and drives projectile objects. The static Fire functions reuse a disabled instance of the
 * requested BulletType from the shared bullets list, or create one from a cached or
 * Resources-loaded prefab. They then start a coroutine that plays an optional spawn animation and
 * tweens the bullet along a straight line or a 31-point cubic Bezier arc. Enabling the component
 * marks a bullet as in use, and OnEnable and OnDisable keep activeBullets and the GameController
 * character list in step. The tweens are given the name of Disable, which fires the callbacks and
 * runs Disable_c; Disable_c plays the splash effect and finally sets enabled to false, returning
 * the bullet to the pool.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class BulletController : CachedTransformObject
{
	/// <summary>
	/// Raised from Disable with this bullet before its tweens are cancelled.
	/// </summary>
	public event System.Action<BulletController> OnBulletTweenCompleted;

	const string EASE_STRING = "ease";
	const string DELAY_STRING = "delay";

  public enum BulletType
  {
        Arrow,
        Arcane,
        Bullet,
        MagicBall,
        GooBall,
        Bomb,
        DarkwalkerSpikes,
        Fireball,
        HolyBall,
        Shuriken,
        Fan,
        Arcane2,
        SentinelArrow1,
        SentinelArrow2,
        TrapProjectile,
        StingerProjectile,
  	IceBolt,
	Arrow2,
        Cannonball,
	Spear,
	MorgukStone,
	MimeWall,
	Fireball2,
    TrollWarlordSpear,
    SummonBomb,
    PoisonBomb,
    BlindBomb,
    }
	public BulletType bulletType;

	public float controlPointWidth = 0.3f;

	/// <summary>
	/// Tween handles from LeanTween, kept so CancelTweens can stop every tween this bullet started.
	/// Entries may be LTDescr objects or int ids.
	/// </summary>
	BetterList<object> tweenIds = new BetterList<object>();
	
	const string DISABLE_STRING = "Disable";

	/// <summary>
	/// The try flag makes the child lookup run only once. A missing "Body" child stays cached as
	/// null instead of being searched for on each access.
	/// </summary>
	bool tryGetBody = false;
	tk2dSpriteAnimator _bodyAnim;
	public tk2dSpriteAnimator bodyAnim
	{
		get
		{
			if (!tryGetBody)
			{
				tryGetBody = true;
				Transform bodyAnimTransform = CachedTransform.FindChild("Body");
				if (bodyAnimTransform != null)
				{
					_bodyAnim = bodyAnimTransform.GetComponent<tk2dSpriteAnimator>();
				}
			}
			return _bodyAnim;
		}
	}

	/// <summary>
	/// Same once-only lookup as bodyAnim, for the "Effect" child.
	/// </summary>
	bool tryGetEffect = false;
	tk2dSpriteAnimator _effectAnim;
	public tk2dSpriteAnimator effectAnim
	{
		get
		{
			if (!tryGetEffect)
			{
				tryGetEffect = true;
				Transform effectAnimTransform = CachedTransform.FindChild("Effect");
				if (effectAnimTransform != null)
				{
					_effectAnim = effectAnimTransform.GetComponent<tk2dSpriteAnimator>();
				}
			}
			return _effectAnim;
		}
	}

	/// <summary>
	/// Same once-only lookup, for the "Spawn" child.
	/// </summary>
	bool tryGetSpawn = false;
	tk2dSpriteAnimator _spawnAnim;
	public tk2dSpriteAnimator spawnAnim
	{
		get
		{
			if (!tryGetSpawn)
			{
				tryGetSpawn = true;
				Transform spawnAnimTransform = CachedTransform.FindChild("Spawn");
				if (spawnAnimTransform != null)
				{
					_spawnAnim = spawnAnimTransform.GetComponent<tk2dSpriteAnimator>();
				}
			}
			return _spawnAnim;
		}
	}

	/// <summary>
	/// Length of the bulletSpawnAnim clip on the spawn animator, worked out once. It stays 0 when
	/// there is no spawn child or the child lacks that clip, and that makes PlaySpawnEffect end at
	/// once.
	/// </summary>
	bool tryGetSpawnAnimTimer = false;
	float _bulletSpawnTime;
	public float bulletSpawnTime
	{
		get
		{
			if (!tryGetSpawnAnimTimer)
			{
				tryGetSpawnAnimTimer = true;
				if (spawnAnim != null &&
					Helper.ContainsAnim(spawnAnim, bulletSpawnAnim))
				{
					_bulletSpawnTime = Helper.ClipLength(spawnAnim, bulletSpawnAnim);
				}
			}
			return _bulletSpawnTime;
		}
	}
	
	/// <summary>
	/// Looked up once on first access; stays null if the object has no BoxCollider.
	/// </summary>
	bool tryGetCachedCollider = false;
	BoxCollider cachedCollider;
	public BoxCollider CachedCollider
	{
		get
		{
			if (!tryGetCachedCollider)
			{
				tryGetCachedCollider = true;
				cachedCollider = GetComponent<BoxCollider>();
			}
			
			return cachedCollider;
		}
	}
	
	public string bulletAnim;
	public string bulletSplashAnim;
	public string bulletSpawnAnim;
	public float bulletSpawnDelay;
	public bool effectIsFloor;

	float moveSpeed;
	Vector3 targetPoint;
	/// <summary>
	/// Set by FireCurve from the arrow angle. MoveTargetToPoint_p uses it as the target of the
	/// punch z-scale tween for Arrow bullets.
	/// </summary>
	float fArrowScaling;

  	/// <summary>
  	/// Counts seconds while the component is enabled; Update disables the bullet once it reaches 5.
  	/// </summary>
  	float aliveTimer = 0f;

	/// <summary>
	/// Sorting order given to the body sprite in flight; effects get one more so they draw on top.
	/// A value of 0 or less leaves sorting orders untouched.
	/// </summary>
	[SerializeField]
	int endSortingOrder = 10000;
	/// <summary>
	/// Every instance ever awakened, enabled or not. The Fire functions search it for a disabled
	/// bullet of the wanted type.
	/// </summary>
	static BetterList<BulletController> bullets;
	/// <summary>
	/// Only the currently enabled bullets, kept up to date by OnEnable and OnDisable.
	/// </summary>
	static BetterList<BulletController> activeBullets;

	/// <summary>
	/// When set, Disable_c re-enables the collider before the splash, and for arrows also plays a
	/// ground clip and a fade. Disable_c clears it.
	/// </summary>
	[HideInInspector]
	public bool isMiss;

	/// <summary>
	/// Looks up the prefab by the enum name in GameController.cachedPrefabs. If it is not there, it
	/// loads "Prefabs/Weapon/&lt;type&gt;" from Resources and caches its GameObject under that
	/// name, so later calls take the cached path.
	/// </summary>
	static BulletController GetBulletPrefab(BulletType _type)
	{
		GameObject prefab = null;

		if (GameController.cachedPrefabs.ContainsKey(_type.ToString()))
		{
			prefab = GameController.cachedPrefabs[_type.ToString()];
		}

		BulletController bulletController = null;
		
		if (prefab == null)
		{
			Debug.LogWarning(
				string.Format("Don't have '{0}' prefab, load one in.", _type));
			
			bulletController = Resources.Load<BulletController>(string.Format("Prefabs/Weapon/{0}", _type));
			if (bulletController != null)
			{
				GameController.cachedPrefabs.Add(_type.ToString(), bulletController.CachedGameObject);
			}
		}
		else
		{
			Debug.LogWarning(string.Format("Has {0} prefab.", _type));
			bulletController = prefab.GetComponent<BulletController>();
		}
		return bulletController;
	}

	/// <summary>
	/// Instantiates the prefab under the stage object. The clone's Awake adds it to the pool
	/// disabled, and the caller then enables it.
	/// </summary>
	static BulletController CreateBullet(BulletType _type)
	{
		BulletController prefab = GetBulletPrefab(_type);

		BulletController bulletController = (BulletController)Instantiate(prefab);
		bulletController.CachedTransform.parent = GameController.StageGo.transform;
		return bulletController;
	}

	#region Fire functions
	/// <summary>
	/// Reuses the first disabled pooled bullet of this type or creates one, then launches it on an
	/// arc raised by _height on z that lasts _time seconds.
	/// </summary>
	public static BulletController FireCurve(
		BulletType _bulletType,
		Vector3 _start,
		Vector3 _end,
		float _height,
		float _time)
	{
		BulletController activeBullet = null;
	
		if(bullets != null)
		{
			for (int i=0; i<bullets.size; i++)
			{
				BulletController bulletController = bullets[i];	
				if (bulletController.bulletType == _bulletType && !bulletController.enabled)
				{
					activeBullet = bulletController;
					break;
				}
			}
		}

		if(activeBullet == null)
		{
		  activeBullet = CreateBullet(_bulletType);
		}
		
		if (activeBullet != null)
		{
			//calculate arrow angle
			float fArrow_Angle = 90f;
			
			// For arrows the angle is -|atan(dz/dx)| in degrees, whichever way the shot goes. For
			// example, a shot 10 across in x and 10 in z gives -45; other types keep 90.
			if (_bulletType == BulletController.BulletType.Arrow)
			{
				if(_end.x > _start.x)
				{
					fArrow_Angle = -Helper.Abs(Mathf.Atan( (_start.z - _end.z) / (_start.x - _end.x) )) * Mathf.Rad2Deg;
				}
				else
				{
					fArrow_Angle = -Helper.Abs(Mathf.Atan( (_end.z - _start.z) / (_end.x - _start.x) )) * Mathf.Rad2Deg;
				}
			}

			// The angle becomes the z-scale target of the punch tween; for example, -45 gives
			// -0.4.
			activeBullet.fArrowScaling = 0.008888889f * fArrow_Angle;

			activeBullet.CachedTransform.localScale = Vector3.one;
			activeBullet.enabled = true;

			// Both ends are flattened with Helper.yZeroed, and then the target is lowered by 0.5
			// on z.
			_start = Helper.yZeroed(_start);
			_end = Helper.yZeroed(_end);
			
			_end.z -= 0.5f;

			// Places the spawn animation at the firing point before the coroutine starts, so it
			// stays there while the bullet flies.
			activeBullet.ReposSpawnAnim(_start);

			activeBullet.StartCoroutine(
				activeBullet.MoveTargetToPoint(
					_start, 
					_end, 
					activeBullet.controlPointWidth, 
					_height,
					_time));
		}

		return activeBullet;
	}

	/// <summary>
	/// Pools the same way as FireCurve. _moveSpeed is handed on as the duration of the LeanTween
	/// move.
	/// </summary>
	public static BulletController FireStraight(
		BulletType _bulletType,
		Vector3 _shootStartPos, 
		Vector3 _shootEndPos, 
		float _moveSpeed)
	{
		BulletController activeBullet = null;
		
		if(bullets != null)
		{
			for (int i=0; i<bullets.size; i++)
			{
				BulletController bulletController = bullets[i];	
				if (bulletController.bulletType == _bulletType && 
					!bulletController.enabled)
				{
					activeBullet = bulletController;
					break;
				}
			}
		}

		if(activeBullet == null)
		{
			activeBullet = CreateBullet(_bulletType);
		}
		
		if (activeBullet != null)
		{
			activeBullet.enabled = true;

			_shootStartPos = Helper.yZeroed(_shootStartPos);
			_shootEndPos = Helper.yZeroed(_shootEndPos);

			// The position is set before the coroutine starts because MoveBulletStraight takes the
			// flight direction from the current position.
			activeBullet.CachedTransform.position = _shootStartPos;
			activeBullet.ReposSpawnAnim(_shootStartPos);

			activeBullet.StartCoroutine(
				activeBullet.MoveBulletStraight( _shootEndPos, _moveSpeed ));
			
		}
		
		return activeBullet;
	}

	/// <summary>
	/// Pools like the other Fire functions but does not move the bullet. It places the bullet at
	/// the flattened target lowered 0.5 on z, and DirectSpawn plays its effect and disables it
	/// _disableDelay seconds after the clip.
	/// </summary>
	public static void FireSpawn(
		BulletType _bulletType,
		Vector3 _shootEndPos,
		float _disableDelay)
	{
		BulletController activeBullet = null;
		
		if (bullets != null)
		{
			for (int i=0; i<bullets.size; i++)
			{
				BulletController bulletController = bullets[i];	
				if (bulletController.bulletType == _bulletType && 
				    !bulletController.enabled)
				{
					activeBullet = bulletController;
					break;
				}
			}
		}
		
		if(activeBullet == null)
		{
			activeBullet = CreateBullet(_bulletType);
		}
		
		if (activeBullet != null)
		{
			activeBullet.enabled = true;
			_shootEndPos = Helper.yZeroed(_shootEndPos);
			_shootEndPos.z -= 0.5f;
			activeBullet.CachedTransform.position = _shootEndPos;
			
			activeBullet.StartCoroutine( 
				activeBullet.DirectSpawn(_disableDelay));
		}
	}
	#endregion

	/// <summary>
	/// Registers every instance in the shared pool, creating the list on first use.
	/// </summary>
	protected void Awake()
	{
		if (bullets == null)
		{
			bullets = new BetterList<BulletController>();
		}
		
		bullets.Add(this);
		
		// disable by default
		enabled = false;
	}

	/// <summary>
	/// Destroying any one bullet drops both static lists for all bullets, so the next Fire call
	/// starts a new pool. LeanTween tweens on this object are cancelled as well.
	/// </summary>
	protected void OnDestroy()
	{
		if (bullets != null)
		{
			bullets.Clear();
			bullets = null;
		}

		if (activeBullets != null)
		{
			activeBullets.Clear();
			activeBullets = null;
		}

		LeanTween.cancel(CachedGameObject);
	}

	/// <summary>
	/// Runs whenever the component is disabled, the 5-second timeout included. It hides body,
	/// effect and spawn sprites by alpha and plays the hit sound only while the game is active and
	/// started. It also takes the bullet out of activeBullets and the character list.
	/// </summary>
	protected void OnDisable()
	{
		if (GameController.IsActive && GameController.GameStarted)
		{
			MainController.PlayAudio_SoundEffect("SFX_" + bulletType.ToString() + "_Hit");
		}
		if (bodyAnim != null)
		{
			bodyAnim.Sprite.setColorA(0f);
		}
		
		if (effectAnim != null)
		{
			effectAnim.Sprite.setColorA(0f);
		}
		
		if (spawnAnim != null)
		{
			spawnAnim.Sprite.setColorA(0f);
		}

		if (activeBullets != null)
		{
			Helper.RemoveOnce(activeBullets, this);
		}
		
		GameController.RemoveCharacter(transform);

		aliveTimer = 0f;
	}

	/// <summary>
	/// Mirrors OnDisable. AddOnce keeps the bullet from being listed twice, and
	/// OnEnableEventHandler is called after registration.
	/// </summary>
	protected void OnEnable()
	{
		if (activeBullets == null)
		{
			activeBullets = new BetterList<BulletController>();
		}
		
		Helper.AddOnce(activeBullets, this);

		GameController.AddCharacter(CachedTransform);

		aliveTimer = 0f;

		if (OnEnableEventHandler != null)
		{
			OnEnableEventHandler(this);
		}
	}

	/// <summary>
	/// The first call moves the spawn animator from under the bullet to the stage, so later calls
	/// only reposition it.
	/// </summary>
	void ReposSpawnAnim(Vector3 _pos)
	{
		//bullet spawn animation
		if (spawnAnim != null)
		{
			if (spawnAnim.transform.parent == CachedTransform)
			{
				GameObject stageGo = GameController.StageGo;
				spawnAnim.transform.parent = stageGo.transform;
			}
			spawnAnim.transform.position = _pos;
		}
	}

	/// <summary>
	/// Shows the spawn sprite for exactly the clip length, then hides it.
	/// </summary>
	IEnumerator PlaySpawnEffect()
	{
		if (bulletSpawnTime <= 0)
		{
			yield break;
		}
		
		spawnAnim.Sprite.setColorA(1);
		spawnAnim.Play(bulletSpawnAnim);
		yield return new WaitForSeconds(bulletSpawnTime);
		
		spawnAnim.Sprite.setColorA(0);
	}
	
	/// <summary>
	/// Runs PlaySpawnEffect alongside and holds the caller for bulletSpawnDelay when that is
	/// positive, otherwise for the clip length. For example, a 0.4 s clip with bulletSpawnDelay 0.2
	/// launches the bullet after 0.2 s while the clip keeps playing.
	/// </summary>
	IEnumerator RequestPlaySpawnEffect()
	{
		StartCoroutine("PlaySpawnEffect");
		//spawnanim speed
		float _spawnDelay = bulletSpawnTime;

		if (bulletSpawnDelay > 0)
		{
			_spawnDelay = bulletSpawnDelay;
		}
		
		yield return new WaitForSeconds(_spawnDelay);
	}

	/// <summary>
	/// Returns degrees. Asin and Acos give NaN when the ratio is outside -1..1.
	/// </summary>
	private float SOHAngle(float opp, float hyp)
	{
		return Mathf.Asin(opp / hyp) * Mathf.Rad2Deg;
	}
	private float CAHAngle(float adj, float hyp)
	{
		return Mathf.Acos(adj / hyp) * Mathf.Rad2Deg;
	}
	private float TOAAngle(float opp, float adj)
	{
		return Mathf.Atan(opp / adj) * Mathf.Rad2Deg;
	}

	/// <summary>
	/// Plays _anim on the effect animator, or on the body when there is no effect child, one order
	/// above endSortingOrder. It waits the clip length if the clip exists, then _disableDelay, then
	/// hides the sprite.
	/// </summary>
	IEnumerator PlayEffect(string _anim, float _disableDelay = 0f)
	{
		tk2dSpriteAnimator _animator = null;
		
		if (effectAnim != null)
		{
			_animator = effectAnim;
		}
		else
		{
			_animator = bodyAnim;
		}
		
		if (_animator == null)
		{
			yield break;
		}

		if (endSortingOrder > 0)
		{
			_animator.Sprite.SortingOrder = endSortingOrder + 1;
		}

		// Floor effects are pushed back 5 on z, and GameController.ForceAlignCharacter is set.
		if (effectIsFloor)
		{
			Helper.reposZ(CachedTransform, CachedTransform.position.z - 5f);
			GameController.ForceAlignCharacter = true;
		}

		_animator.Sprite.setColorA(1f);
		
		if (Helper.ContainsAnim(_animator, _anim))
		{
			Helper.PlayOnce(_animator, _anim);
			
			yield return new WaitForSeconds(Helper.ClipLength(_animator, _anim));
		}

		if (_disableDelay > 0f)
		{
			yield return new WaitForSeconds(_disableDelay);
		}

		_animator.Sprite.setColorA(0f);
	}

	/// <summary>
	/// Turns the body along the flight direction, with x fixed at 90, y turned back 90 and z
	/// cleared. It then waits out any spawn effect before starting the move.
	/// </summary>
	IEnumerator MoveBulletStraight(Vector3 _destination, float _time)
	{
		Vector3 _dir = (_destination - CachedTransform.position).normalized;
		Quaternion _look = Quaternion.LookRotation(_dir);
		Vector3 _angle = _look.eulerAngles;
		_angle.x = 90;
		_angle.y -= 90;
		_angle.z = 0;

		bodyAnim.transform.localEulerAngles = _angle;

		if (spawnAnim != null)
		{
			yield return StartCoroutine("RequestPlaySpawnEffect");
		}
		MoveBulletStraight_p(_destination, _time);
	}
	
	/// <summary>
	/// Shows the body, plays bulletAnim once if the clip exists and hides the effect sprite. It
	/// then stores one move tween lasting _time whose settings carry the Disable name.
	/// </summary>
	void MoveBulletStraight_p(Vector3 _destination, float _time)
	{
		if (bodyAnim == null)
		{
			Debug.LogError("No Body available");
			return;
		}
		
		bodyAnim.Sprite.setColorA(1f);
		
		if(Helper.ContainsAnim(bodyAnim, bulletAnim))
		{
			Helper.PlayOnce(bodyAnim, bulletAnim);
		}

		//set effect anim damage frame to invisible
		if (effectAnim != null)
		{
			effectAnim.Sprite.setColorA(0);
		}

		if (endSortingOrder > 0)
		{
			bodyAnim.Sprite.SortingOrder = endSortingOrder;
		}
		
		tweenIds.Add(
			LeanTween.move(CachedGameObject, _destination, _time, 
				Instant.Hash(DISABLE_STRING, gameObject)));
	}
	
	/// <summary>
	/// Plays bulletAnim through PlayEffect at the spot FireSpawn chose, then returns the bullet to
	/// the pool.
	/// </summary>
	IEnumerator DirectSpawn(float _disableDelay)
	{
		yield return StartCoroutine(PlayEffect(bulletAnim, _disableDelay));

		enabled = false;
	}

	/// <summary>
	/// The spawn effect wait finishes before the path is built, so the arc starts only after it.
	/// </summary>
	IEnumerator MoveTargetToPoint(
		Vector3 _start,
		Vector3 _end,
		float _widthPerc,
		float _height,
		float _time)
	{
		if (spawnAnim != null)
		{
			yield return StartCoroutine("RequestPlaySpawnEffect");
		}
		MoveTargetToPoint_p(_start, _end, _widthPerc, _height, _time);
	}

	/// <summary>
	/// Cancels leftover tweens first so that a reused bullet does not keep old ones.
	/// </summary>
	void MoveTargetToPoint_p(
		Vector3 _start,
		Vector3 _end,
		float _widthPerc,
		float _height,
		float _time)
	{
		if (bodyAnim == null)
		{
			Debug.LogError("No Body available");
			return;
		}
		
		CancelTweens();

		bodyAnim.Sprite.setColorA(1f);
		bodyAnim.Stop();

		if(Helper.ContainsAnim(bodyAnim, bulletAnim))
		{
			Helper.PlayOnce(bodyAnim, bulletAnim);
		}

		//set effect anim damage frame to invisible
		if (effectAnim != null)
		{
			effectAnim.Sprite.setColorA(0);
		}

		//reset position
		CachedTransform.position = _start;

		float endPointX = _end.x;
		float bulletWidth = Helper.Abs(endPointX - CachedTransform.position.x);

		// The middle point is the midpoint of start and end, raised by _height on z.
		Vector3 middlePoint = (_end + _start) / 2f + new Vector3(0f, 0f, _height);
		float heightDiff = Helper.Abs(_end.z - _start.z);

		// When the midpoint is within half the z gap of the higher end, it is lifted to 2 above
		// that end. For example, start.z 4, end.z 0 and _height 0 give a midpoint z of 2, which is
		// within 2 of the start, so it becomes 6.
		if (_start.z > _end.z)
		{
			float startToTargetMiddleDiff = Helper.Abs(_start.z - middlePoint.z);
			if (startToTargetMiddleDiff <= heightDiff * 0.5f)
			{
				middlePoint.z = _start.z + 2f;
			}
		}
		else if (_start.z < _end.z)
		{
			float startToTargetMiddleDiff = Helper.Abs(_end.z - middlePoint.z);
			if (startToTargetMiddleDiff <= heightDiff * 0.5f)
			{
				middlePoint.z = _end.z + 2f;
			}
		}

		// Rounds to +1 when the target is to the right and -1 when it is to the left.
		int direction = 
			Mathf.RoundToInt((endPointX - CachedTransform.position.x) / bulletWidth);

		// calculate bezier path
		Vector3[] turningPoints = new Vector3[5];
		turningPoints[0] = CachedTransform.position;	// start pos
		// The two inner control points sit either side of the middle point, offset by bulletWidth
		// times _widthPerc. For example, x from 0 to 10 with 0.3 puts them at x 2 and 8.
		turningPoints[1] = middlePoint + new Vector3( -1f * bulletWidth * _widthPerc * direction, 0f, 0f);
		turningPoints[2] = middlePoint + new Vector3( bulletWidth * _widthPerc * direction, 0f, 0f);
		turningPoints[3] = _end;	// end pos
		turningPoints[4] = middlePoint;
		
		BetterList<Vector3> bezierPath = GetBezierPath( 
			turningPoints[0], 
			turningPoints[1], 
			turningPoints[2], 
			turningPoints[3] );

		#region rotation for arrow type bullet
		// The initial facing comes from the first path segment, so the bullet is pointed before
		// the first rotate tween.
		Vector3 dir = (bezierPath[1] - bezierPath[0]).normalized;
		Quaternion look = Quaternion.LookRotation(dir, Vector3.right);
		Vector3 angle = look.eulerAngles;
		angle.x = 90;
		angle.y += 180;

		bodyAnim.transform.eulerAngles = angle;
		#endregion

		int maxPoint = 0;

		float[] zList = new float[bezierPath.size];

		for (int i = 0; i < zList.Length; i++)
		{
			zList[i] = bezierPath[i].z;
		}

		// find turning point
		maxPoint = Array.IndexOf(zList, Mathf.Max(zList));

		//calculate portion of time to go up and go down
		float totalUpTime = _time * 0.5f;
		float totalDownTime = _time * 0.5f;

		Vector3 currentPoint = Vector3.zero;
		//bullet go up
		float upTimePortion = totalUpTime / maxPoint;

		for (int i = 0; i < maxPoint; i++)
		{
			Hashtable ht = new Hashtable();
			ht.Add(EASE_STRING, LeanTweenType.easeOutQuad);
			ht.Add(DELAY_STRING, upTimePortion * i);
			currentPoint = bezierPath[i];

			tweenIds.Add(
				LeanTween.move(CachedGameObject, currentPoint, upTimePortion, ht));

			//rotation for Arrow type bullet
			if (i < bezierPath.size - 1)
			{
				Vector3 nextPoint = bezierPath[i+1];
				Vector3 bulletDir = (nextPoint - currentPoint).normalized;
				Quaternion bulletLook = Quaternion.LookRotation(bulletDir, Vector3.right);

				Vector3 bulletAngle = bulletLook.eulerAngles;
				bulletAngle.x = 90;
				bulletAngle.y += 180;

				tweenIds.Add(
					LeanTween.rotate(bodyAnim.gameObject, bulletAngle, upTimePortion, ht));
			}
		}

		// The down steps cover the points from maxPoint to the end. With 31 points and maxPoint 15
		// that is 16 steps of 0.03125 s, each delayed past the up half. Down rotations do not add
		// 180 to y.
		float downTimePortion = totalDownTime / (bezierPath.size - maxPoint);

		//bullet go down
		for (int i = maxPoint; i < bezierPath.size; i++)
		{
			Hashtable ht = new Hashtable();
			ht.Add(EASE_STRING, LeanTweenType.easeInQuad);
			ht.Add(DELAY_STRING, downTimePortion * (i - maxPoint) + totalUpTime);
			currentPoint = bezierPath[i];

			tweenIds.Add(
				LeanTween.move(CachedGameObject, currentPoint, downTimePortion, ht));

			//rotation for Arrow type bullet
			if (i < bezierPath.size - 1)
			{
				Vector3 nextPoint = bezierPath[i + 1];
				Vector3 bulletDir = (nextPoint - currentPoint).normalized;
				Quaternion bulletLook = Quaternion.LookRotation(bulletDir, Vector3.right);

				Vector3 bulletAngle = bulletLook.eulerAngles;
				bulletAngle.x = 90;

				tweenIds.Add(
					LeanTween.rotate(bodyAnim.gameObject, bulletAngle, downTimePortion, ht));
			}
		}
		// Arrows also get a punch tween on z-scale toward fArrowScaling over the whole flight.
		if (bulletType == BulletType.Arrow)
		{
			tweenIds.Add(
				LeanTween.scaleZ(CachedGameObject, fArrowScaling, _time, 
					Instant.Hash( EASE_STRING, LeanTweenType.punch , "useEstimatedTime", true)));
		}

		// Calls Disable by the name in DISABLE_STRING once _time has passed.
		LeanTween.delayedCall(CachedGameObject, _time, DISABLE_STRING, Instant.Hash());
	}
	
	/// <summary>
	/// Notifies OnBulletTweenCompleted, cancels tweens, starts Disable_c and then calls
	/// OnDisableEventHandler. The component stays enabled until Disable_c finishes.
	/// </summary>
	void Disable()
	{
		if (OnBulletTweenCompleted != null)
		{
			OnBulletTweenCompleted(this);
		}
		CancelTweens();
		
		StartCoroutine(Disable_c());

		if (OnDisableEventHandler != null)
		{
			OnDisableEventHandler(this);
		}
	}

	public System.Action<BulletController> OnEnableEventHandler;
	public System.Action<BulletController> OnDisableEventHandler;

	/// <summary>
	/// sprites is filled only on a miss, so the restore loop at the end only undoes what the miss
	/// branch set.
	/// </summary>
	IEnumerator Disable_c()
	{

		tk2dBaseSprite[] sprites = null;
		if (isMiss)
		{
			// Enable collider when miss
			sprites = GetComponentsInChildren<tk2dBaseSprite>(true);

			if (CachedBoxCollider)
			{
				CachedBoxCollider.enabled = true;
				if(sprites != null)
				{
					for(int i=0; i<sprites.Length; i++)
					{
						tk2dBaseSprite s = sprites[i];
						s.followParentSortingOrder = true;
					}
				}
			}

			isMiss = false;

			// Arrows show the "Arrow Ground" clip for 1 s and fade out over 0.5 s before the
			// splash.
			if (bulletType == BulletType.Arrow)
			{
				// Play animation effect before disappear for arrow only.
				bodyAnim.Play("Arrow Ground");
				yield return new WaitForSeconds(1f);

				tweenIds.Add(
					LeanTween.value(bodyAnim.gameObject, bodyAnim.Sprite.setColorA, 
					1f, 0f, 0.5f));			
				yield return new WaitForSeconds(0.5f);				

			}			
		} 
	
	


		// Resets the body to its origin, unrotated and hidden, ready for reuse.
		if (bodyAnim != null)
		{
			if (endSortingOrder > 0)
			{
				bodyAnim.Sprite.SortingOrder = endSortingOrder;
			}
			bodyAnim.transform.localPosition = Vector3.zero;
			
			bodyAnim.Sprite.setColorA(0f);
			bodyAnim.transform.rotation = Quaternion.identity;
		}

		// Waits for the splash to finish before turning the collider off and returning the bullet
		// to the pool.
		yield return StartCoroutine(PlayEffect(bulletSplashAnim, 0f));

		if (CachedBoxCollider)
		{
			CachedBoxCollider.enabled = false;
			if(sprites != null)
			{
				for(int i=0; i<sprites.Length; i++)
				{
					tk2dBaseSprite s = sprites[i];
					s.followParentSortingOrder = false;
				}
			}
		}

		enabled = false;
	}
	
	/// <summary>
	/// Evaluates the cubic Bezier through a, b, c and d in Horner form, a + t*(bPrime + t*(cPrime +
	/// t*dPrime)). The list holds a plus 30 samples at t = 1/30 up to 1, so it has 31 points and
	/// ends at d.
	/// </summary>
	BetterList<Vector3> GetBezierPath( Vector3 a, Vector3 b, Vector3 c, Vector3 d)
	{
		BetterList<Vector3> centerPoints = new BetterList<Vector3>();
		centerPoints.Add(a);
		Vector3 vi;

		Vector3 dPrime = -a + 3f*(b - c) + d;
		Vector3 cPrime = 3f*(a+c) - 6f*b;
		Vector3 bPrime = 3f*(b-a);
		for (float inputValue = 1; inputValue <= 30; inputValue++)
		{
			float t = inputValue /30f;
			vi = (dPrime*t + cPrime)*t + bPrime;
			vi = vi*t + a;
			centerPoints.Add(vi);
		}
		return centerPoints;
	}

	/// <summary>
	/// Update runs only while enabled, so a bullet in use for 5 seconds is forced back to the pool.
	/// </summary>
	protected void Update()
	{		
		aliveTimer += Time.deltaTime;
		if (aliveTimer >= 5f)
		{
			enabled = false;
		}
	}

	/// <summary>
	/// Each entry is cancelled on both the root and the body object, because move and rotate tweens
	/// target different objects. Entries are removed from the front until the list is empty.
	/// </summary>
	void CancelTweens()
	{
		if (tweenIds.size > 0)
		{
			while(tweenIds.size > 0)
			{
				if (tweenIds[0] is LTDescr)
				{
					LTDescr ltDescr = (LTDescr)tweenIds[0];
					LeanTween.cancel(CachedGameObject, ltDescr.uniqueId);
					LeanTween.cancel(bodyAnim.gameObject, ltDescr.uniqueId);
				}
				else
				{
					int id = (int)tweenIds[0];
					LeanTween.cancel(CachedGameObject, id);
					LeanTween.cancel(bodyAnim.gameObject, id);
				}
				
				tweenIds.RemoveAt(0);
			}
		}
	}
}
