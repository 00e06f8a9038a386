using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// A spell a unit casts: the settings and the steps every book's Activate goes through
/// (generate the info, check, cool down, delay, animation, effect, finish, chain).
/// </summary>
public class BaseSpellBook : MonoBehaviour
{
	/// <summary>
	/// The eventInfo of the clip frame at which the spell takes effect.
	/// </summary>
	protected const string INFLICT_DMG_TRIGGER_NAME = "InflictDamage";

	#region Inspector
	[SerializeField]
	protected bool selfCast;
	[SerializeField]
	protected float coolDown;
	[SerializeField]
	protected float delay;
	[SerializeField]
	protected string animationName = string.Empty;
	/// <summary>
	/// From 0 (never hits) to 1 (always hits).
	/// </summary>
	[SerializeField]
	protected float hitProbability = 1f;
	[SerializeField]
	protected float castingRange;
	[SerializeField]
	protected BaseSpellBook chainSpellBook;
	[SerializeField]
	protected BaseSpellEffect spellEffectPrefab;
	/// <summary>
	/// The longest wait for the trigger frame of the cast clip.
	/// </summary>
	[SerializeField]
	protected float waitForAnimationTimeout = 2f;
	[SerializeField]
	protected float areaOfEffect;
	[SerializeField]
	protected SpellType spellType;
	[SerializeField]
	protected LayerMask respondingLayer;
	[SerializeField]
	protected Vector3 initPos = Vector3.zero;
	#endregion

	protected bool animationTriggered;

	bool coolDowning;
	float coolDownEndTime;
	bool castDone;
	Action<BaseSpellBook> onCastingSpellDone;

	/// <summary>
	/// Raised when the spell is cast, at the moment each book chooses.
	/// </summary>
	public event Action<BaseSpellBook> OnCastingSpell;

	/// <summary>
	/// Raised when a cast is finished. Callers may subscribe only after awaiting Activate, so a
	/// handler added after the finish, before the next cast starts, is called at once.
	/// </summary>
	public event Action<BaseSpellBook> OnCastingSpellDone
	{
		add
		{
			onCastingSpellDone += value;
			if (castDone)
				value(this);
		}
		remove
		{
			onCastingSpellDone -= value;
		}
	}

	public UnitSkill UnitSkill { get; set; }

	public float CastingRange
	{
		get { return castingRange; }
	}

	/// <summary>
	/// Set by the books when a cast starts; it reads false again coolDown seconds after
	/// ActivateBaseSpellBook. A time stamp rather than a coroutine, so a pooled book that is
	/// deactivated keeps no stale cooldown.
	/// </summary>
	protected bool isCoolDowning
	{
		get { return coolDowning && Time.time < coolDownEndTime; }
		set
		{
			coolDowning = value;
			coolDownEndTime = float.PositiveInfinity;
		}
	}

	/// <summary>
	/// Deactivation stops the cast's coroutines, so a pooled book comes back ready.
	/// </summary>
	protected void OnDisable()
	{
		isCoolDowning = false;
		castDone = false;
	}

	/// <summary>
	/// Every book overrides this with its own cast; a book without one only finishes the cast.
	/// </summary>
	public virtual IEnumerator Activate(CastSpellInfo castSpellInfo, Action<StaffErrorInfo> OnErrorCallBack = null)
	{
		castSpellInfo = GenerateCastSpellInfo(castSpellInfo);
		if (!AbleToCastSpell(castSpellInfo, OnErrorCallBack)) yield break;
		yield return StartCoroutine(ActivateBaseSpellBook(castSpellInfo, OnErrorCallBack, true));
	}

	/// <summary>
	/// A copy of the info (caster, target, animator and location kept) with this book's settings.
	/// </summary>
	protected CastSpellInfo GenerateCastSpellInfo(CastSpellInfo castSpellInfo)
	{
		CastSpellInfo info = castSpellInfo.Clone();
		info.selfCast = selfCast;
		info.areaOfEffect = areaOfEffect;
		info.spellType = spellType;
		info.respondingLayer = respondingLayer;
		info.initPos = initPos;
		if (info.chainTargets == null)
		{
			info.chainTargets = new BetterList<Transform>();
		}
		return info;
	}

	/// <summary>
	/// False, with the reason given to OnErrorCallBack, while cooling down or without a caster.
	/// True starts a new cast.
	/// </summary>
	protected bool AbleToCastSpell(CastSpellInfo castSpellInfo, Action<StaffErrorInfo> OnErrorCallBack)
	{
		StaffErrorInfo error = null;
		if (isCoolDowning)
		{
			error = new StaffErrorInfo(StaffErrorInfo.ErrorType.CoolingDown, name + " is cooling down");
		}
		else if (castSpellInfo.caster == null)
		{
			error = new StaffErrorInfo(StaffErrorInfo.ErrorType.NoCaster, name + " has no caster");
		}

		if (error != null)
		{
			if (OnErrorCallBack != null)
			{
				OnErrorCallBack(error);
			}
			return false;
		}
		castDone = false;
		return true;
	}

	/// <summary>
	/// Plays the clip and returns at its INFLICT_DMG_TRIGGER_NAME frame, or after
	/// waitForAnimationTimeout; at once for an empty or unknown clip.
	/// </summary>
	protected IEnumerator CoWaitAnimationTriggered(tk2dSpriteAnimator _animator, string _animationName)
	{
		if (_animator == null || string.IsNullOrEmpty(_animationName) || _animator.GetClipIdByName(_animationName) == -1)
			yield break;

		animationTriggered = false;
		_animator.AnimationEventTriggered += AnimationEventTriggered;
		_animator.Play(_animationName);

		float startTime = Time.time;
		while (!animationTriggered && Time.time - startTime < waitForAnimationTimeout)
		{
			yield return null;
		}

		_animator.AnimationEventTriggered -= AnimationEventTriggered;
		animationTriggered = false;
	}

	protected virtual void AnimationEventTriggered(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frameCount)
	{
		if (clip.name == animationName && clip.GetFrame(frameCount).eventInfo == INFLICT_DMG_TRIGGER_NAME)
		{
			animationTriggered = true;
		}
	}

	protected void OnCastingSpellEvent()
	{
		if (OnCastingSpell != null)
		{
			OnCastingSpell(this);
		}
	}

	/// <summary>
	/// Finishes the cast: the target counts as hit for the chain, the cooldown runs out
	/// coolDown seconds from now when _startCoolDown, and OnCastingSpellDone is raised.
	/// </summary>
	protected IEnumerator ActivateBaseSpellBook(CastSpellInfo castSpellInfo, Action<StaffErrorInfo> OnErrorCallBack, bool _startCoolDown)
	{
		if (castSpellInfo.target != null)
		{
			Helper.AddOnce(castSpellInfo.chainTargets, castSpellInfo.target);
		}
		if (_startCoolDown)
		{
			coolDownEndTime = Time.time + coolDown;
		}
		castDone = true;
		if (onCastingSpellDone != null)
		{
			onCastingSpellDone(this);
		}
		yield break;
	}

	/// <summary>
	/// A pooled copy of the effect, set up for the target (which may be null).
	/// </summary>
	protected BaseSpellEffect InstantiateAndInit(BaseSpellEffect _prefab, Transform _target)
	{
		BaseSpellEffect spellEffect = ObjectPoolController.Instantiate(_prefab.gameObject).GetComponent<BaseSpellEffect>();
		spellEffect.Init(_target);
		return spellEffect;
	}
}
