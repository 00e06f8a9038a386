/*
 * Plays seven boss fights in turn, each in a scene rebuilt by Kit.NewScene and Arena. Builders
 * give a boss extra clips and make spell books from alternating field-name and value pairs. Cast
 * starts a book's Activate coroutine on the book, from the boss at an optional target, and logs
 * any refusal. Between casts each fight advances the engine with EngineHost.Run or Frame and logs
 * health, the boss's current clip and whether it is attackable. WatchRings keeps its static
 * seenRings set for the whole run, so each warning ring is logged once.
 */
using System.Collections.Generic;
using UnityEngine;
using Bullet = BulletController.BulletType;

/// <summary>
/// The boss fights: each boss casts its spell books at the summoner's party, as its AI would, and
/// the player taps the channelling boss.
/// </summary>
public static class BossScene
{
	/// <summary>
	/// The fights run in this fixed order and each begins with Kit.NewScene and Arena, but
	/// seenRings is not cleared between them.
	/// </summary>
	public static void Run()
	{
		SlashAndPreEmptive();
		RingMasterActs();
		TapChannel();
		TotemBuff();
		WorzulChargeBombard();
		MorgukLeap();
		FireSpearBarrage();
	}

	#region Builders
	/// <summary>
	/// The battle the bosses fight in: the stage, the bullet, shadow and finger-tap prefabs the
	/// books load, and the summoner.
	/// </summary>
	public static SummonerController Arena(Vector3 _summonerPosition = default(Vector3))
	{
		// The Bomb and TrollWarlordSpear bullets are the bulletType values BombardBook and
		// SpearBook name. The shadow and finger-tap prefabs are registered under
		// Prefabs/Skill/blob_shadow and GOKHelper.FINGER_TAP_PATH, and the finger tap carries a
		// Tap clip.
		Kit.Stage();
		Kit.Bullet(Bullet.Bomb);
		Kit.Bullet(Bullet.TrollWarlordSpear);
		GameObject shadow = EngineHost.NewPrefab("blob_shadow");
		Kit.Add<tk2dSprite>(shadow);
		EngineHost.RegisterAsset("Prefabs/Skill/blob_shadow", shadow);
		GameObject finger = EngineHost.NewPrefab("Finger Tap");
		Kit.Animator(finger, Kit.Clip("Tap", 4, 8f, -1, true));
		EngineHost.RegisterAsset(GOKHelper.FINGER_TAP_PATH, finger);
		// Created last, at _summonerPosition. With no argument that is default(Vector3), the
		// origin; MorgukLeap and FireSpearBarrage pass (-20,0,20) and (-10,0,0).
		return Kit.Summoner(_summonerPosition);
	}

	/// <summary>
	/// A boss whose animator also holds the extra clips its books play.
	/// </summary>
	public static EnemyController Boss(EnemyController.ClassType _classType, Vector3 _position, float _health, params tk2dSpriteAnimationClip[] _clips)
	{
		EnemyController boss = Kit.Enemy(_classType, _position, _health);
		// The clips Kit.Enemy gave the boss stay first and _clips are appended after them; with no
		// extra clips the array is replaced by an equal copy.
		List<tk2dSpriteAnimationClip> clips = new List<tk2dSpriteAnimationClip>(boss.animator.clips);
		clips.AddRange(_clips);
		boss.animator.clips = clips.ToArray();
		return boss;
	}

	/// <summary>
	/// The boss's copy of a book, loaded from Resources and pooled as the game's books are.
	/// </summary>
	public static T Book<T>(string _name, params object[] _fields) where T : BaseSpellBook
	{
		// Kit.Book receives the folder, name and field pairs first, and its return value is
		// dropped. The prefab is then loaded from the Resources path built from the same folder
		// and name, so the two must agree; a null load makes prefab.gameObject throw. The caller
		// gets a pooled instance from ObjectPoolController, not the prefab.
		Kit.Book<T>("Enemy Spells", _name, _fields);
		BaseSpellBook prefab = Resources.Load("Skills/SpellBooks/Enemy Spells/" + _name, typeof(BaseSpellBook)) as BaseSpellBook;
		return ObjectPoolController.Instantiate(prefab.gameObject).GetComponent<T>();
	}

	/// <summary>
	/// Starts the book's cast at _target as the boss's AI does; a refusal is logged.
	/// </summary>
	public static void Cast(BaseSpellBook _book, EnemyController _boss, Component _target = null)
	{
		// The coroutine runs on the book, with Kit.Cast(_boss, _target) as Activate's first
		// argument. _target stays null for the clone, shield, totem, charge, leap and spear casts,
		// and the error callback logs errorType and message.
		_book.StartCoroutine(_book.Activate(Kit.Cast(_boss, _target), _error => Kit.Log("  refused (" + _error.errorType + "): " + _error.message)));
	}

	/// <summary>
	/// Slash after a 0.2 s delay, hitting the Player layer within 3 units, with extraAnim Battle
	/// and a 3 s coolDown.
	/// </summary>
	public static TrollWarlordSlashSpellBook SlashBook()
	{
		return Book<TrollWarlordSlashSpellBook>("Warlord Slash", "animationName", "Slash", "extraAnim", "Battle", "delay", 0.2f, "coolDown", 3f,
			"spellEffectPrefab", Kit.Effect("Slash Hit", 25), "areaOfEffect", 3f, "respondingLayer", Kit.Layer("Player"));
	}

	/// <summary>
	/// castingRange 12 with a 1 s coolDown; the two casts in SlashAndPreEmptive are 2.5 s apart.
	/// </summary>
	public static TrollWarlordPreEmptiveSpellbook PreEmptiveBook()
	{
		return Book<TrollWarlordPreEmptiveSpellbook>("Warlord Pre-emptive", "animationName", "Slash", "castingRange", 12f, "coolDown", 1f,
			"spellEffectPrefab", Kit.Effect("Pre-emptive Hit", 20));
	}

	/// <summary>
	/// The clone act heals the ring master and the enemies around it.
	/// </summary>
	public static RingMasterCloneSpellBook CloneBook()
	{
		return Book<RingMasterCloneSpellBook>("Ring Master Clone", "selfCast", true, "animationName", "Cast", "spellEffectPrefab", Kit.Effect("Clone Smoke", -15),
			"areaOfEffect", 4f, "respondingLayer", Kit.Layer("Enemy"));
	}

	/// <summary>
	/// The change of form strikes the units around the target; _clip may be one the boss lacks.
	/// </summary>
	public static RingMasterChangeFormSpellBook ChangeFormBook(EnemyController _boss, string _clip)
	{
		// _clip is part of the book's name, so each clip gets its own Resources path and the Morph
		// book is not a reload of the ChangeForm one. bossSprite is the boss's animator sprite,
		// read at build time.
		return Book<RingMasterChangeFormSpellBook>("Ring Master Change Form " + _clip, "animationName", _clip, "bossSprite", _boss.animator.Sprite,
			"spellEffectPrefab", Kit.Effect("Form Burst", 10), "areaOfEffect", 3f, "respondingLayer", Kit.Layer("Player"));
	}

	/// <summary>
	/// The shielded channel: _taps taps cancel it, else it ends in a blast around the boss.
	/// </summary>
	public static BossTapSpellBook TapBook(int _taps)
	{
		// The blast comes straight from Kit.Book, unpooled, and is handed to the shield as
		// chainSpellBook. Its 30-unit area takes in both TapChannel followers: the Knight 5 and
		// the Mage about 15.8 from the boss.
		MeleeSpellBook blast = Kit.Book<MeleeSpellBook>("Enemy Spells", "Ring Blast", "spellEffectPrefab", Kit.Effect("Blast", 30), "areaOfEffect", 30f, "respondingLayer", Kit.Layer("Player"));
		return Book<BossTapSpellBook>("Ring Master Shield", "selfCast", true, "animationName", "Cast", "spellEffectPrefab", Kit.Effect("Shield Glow", -5),
			"numOfTapToCancel", _taps, "channelingTime", 2f, "coolDown", 0.5f, "chainSpellBook", blast);
	}

	/// <summary>
	/// Two healing totems summoned at fixed points.
	/// </summary>
	public static BossRandomBuffSpellBook BuffBook()
	{
		// Both totem books come straight from Kit.Book and sit inside the pooled buff book. Their
		// spawn points (10,0,5) and (10,0,-5) each lie 1 unit from a TotemBuff enemy, inside the
		// 6-unit areaOfEffect.
		AreaSpellBook totem = Kit.Book<AreaSpellBook>("Enemy Spells", "Heal Totem", "areaSpellPrefab", Kit.Area("Totem", -20, 100f), "areaOfEffect", 6f, "respondingLayer", Kit.Layer("Enemy"));
		AreaSpellBook powerful = Kit.Book<AreaSpellBook>("Enemy Spells", "Powerful Totem", "areaSpellPrefab", Kit.Area("Big Totem", -40, 100f), "areaOfEffect", 6f, "respondingLayer", Kit.Layer("Enemy"));
		return Book<BossRandomBuffSpellBook>("Warlord Totems", "coolDown", 5f, "totemSpellBookPrefab", totem, "spawnTotemLocation", new Vector3(10f, 0f, 5f),
			"powerfulTotemSpellBookPrefab", powerful, "spawnPowerfulTotemLocation", new Vector3(10f, 0f, -5f));
	}

	/// <summary>
	/// Worzul's bombard: rounds of two bombs falling from the sky on the party's densest side.
	/// </summary>
	public static WorzulMultiRangeAreaSpellBook BombardBook(int _shots, int _perRound)
	{
		// Returned straight from Kit.Book, unpooled. maxTargetCount takes _shots and
		// bufferedProjectileCount takes _perRound, and ChargeBook passes 4 and 2. The pace curve
		// holds 0.3 at both keys, so it is flat from 0 to 5.
		return Kit.Book<WorzulMultiRangeAreaSpellBook>("Enemy Spells", "Worzul Bombard", "bulletType", Bullet.Bomb, "projectileType", ProjectileInfo.Type.MoveStraightFromTop,
			"spawnOnTopProjectileOffset", new Vector3(6f, 0f, 30f), "projectileTravelSpeed", 40f, "maxTargetCount", _shots, "bufferedProjectileCount", _perRound,
			"projectileDamageArea", 3f, "areaOfEffect", 6f, "areaSpellRad", 2f, "areaSpellPrefab", Kit.Area("Bomb Blast", 20, 0.5f), "respondingLayer", Kit.Layer("Player"),
			"animationName", "Cast", "useCurve", true, "shootProjectilePace", new AnimationCurve(new Keyframe(0f, 0.3f), new Keyframe(5f, 0.3f)));
	}

	public static WorzulChargeBombardSpellbook ChargeBook(EnemyController _boss)
	{
		// A Panic animator is added under the boss and deactivated before the book gets it as
		// spriteAnimator. chargeCount 2 matches the two surfacings WorzulChargeBombard watches.
		tk2dSpriteAnimator panic = Kit.AnimatedChild(_boss.transform, "Panic", Kit.Clip("Panic", 4, 8f, -1, true));
		panic.gameObject.SetActive(false);
		return Book<WorzulChargeBombardSpellbook>("Worzul Charge", "animationName", "Burrow", "chargeCount", 2, "travelDist", 20f, "tunnelSpeed", 40f,
			"spriteAnimator", panic, "multiRangeAreaSpellbook", BombardBook(4, 2), "coolDown", 20f);
	}

	public static MorgukLeapStunSpellBook LeapBook()
	{
		// totalJumpRound 3 matches the three landings MorgukLeap logs; the leap curve reaches 1 at
		// 0.8 and holds there to 1.
		return Book<MorgukLeapStunSpellBook>("Morguk Leap", "totalJumpRound", 3, "aimLeapDist", 15f, "channelingAnimationName", "Channel", "animationName", "Leap",
			"areaSpellPrefab", Kit.Area("Stun Quake", 15, 0.5f), "areaOfEffect", 5f, "respondingLayer", Kit.Layer("Player"), "coolDown", 10f,
			"leapTweenType", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.8f, 1f), new Keyframe(1f, 1f)));
	}

	public static TrollWarlordFireSpearSpellBook SpearBook()
	{
		return Book<TrollWarlordFireSpearSpellBook>("Warlord Fire Spears", "bulletType", Bullet.TrollWarlordSpear, "projectileType", ProjectileInfo.Type.Float,
			"projectileHeight", 6f, "projectileTravelSpeed", 30f, "maxTargetCount", 6, "bufferedProjectileCount", 3, "projectileDamageArea", 2f, "areaSpellRad", 1.5f,
			"areaSpellPrefab", Kit.Area("Spear Fire", 10, 0.5f), "respondingLayer", Kit.Layer("Player"), "animationName", "Cast", "animAfterCastProjectiles", "Battle",
			"projectileSpawnSound", "SFX_Spear_Throw", "useCurve", true, "shootProjectilePace", new AnimationCurve(new Keyframe(0f, 0.25f), new Keyframe(5f, 0.25f)));
	}
	#endregion

	#region Printing
	/// <summary>
	/// A unit with a PlayerController reports Health; any other unit is read through its
	/// EnemyController's GetCurrentHp, so every unit passed must carry one of the two.
	/// </summary>
	static string Hp(params Component[] _units)
	{
		List<string> parts = new List<string>();
		foreach (Component unit in _units)
		{
			PlayerController player = unit.GetComponent<PlayerController>();
			parts.Add(unit.name + " " + (player != null ? player.Health : unit.GetComponent<EnemyController>().GetCurrentHp()));
		}
		return string.Join(", ", parts);
	}

	static string Clip(EnemyController _boss)
	{
		return _boss.animator.CurrentClip != null ? _boss.animator.CurrentClip.name : "none";
	}

	/// <summary>
	/// Static, so a ring logged in an earlier fight or WatchRings call is skipped for the rest of
	/// the run.
	/// </summary>
	static HashSet<VectorScaleTween> seenRings = new HashSet<VectorScaleTween>();

	/// <summary>
	/// Runs _seconds of frames, logging each red warning ring the books draw.
	/// </summary>
	public static List<Vector3> WatchRings(float _seconds)
	{
		List<Vector3> rings = new List<Vector3>();
		// Time.time is checked only between whole frames, so the watch can run one frame past
		// _seconds.
		for (float end = Time.time + _seconds; Time.time < end;)
		{
			EngineHost.Frame();
			foreach (VectorScaleTween ring in Object.FindObjectsOfType<VectorScaleTween>())
			{
				// Add returns false for a ring already in the set, so each ring is logged once, at
				// its position in the first frame it is found.
				if (!seenRings.Add(ring)) continue;
				rings.Add(ring.transform.position);
				Kit.Log("  t=" + Time.time.ToString("0.00") + " red ring at " + ring.transform.position);
			}
		}
		return rings;
	}
	#endregion

	#region Fights
	static void SlashAndPreEmptive()
	{
		Kit.Log("== Troll warlord: slash and pre-emptive strike ==");
		Kit.NewScene();
		Arena();
		// From the warlord at (10,0,0) the Archer is about 3.6 away and the Knight 4; the Mage,
		// about 12.8 away, is just beyond the pre-emptive book's 12.
		EnemyController warlord = Boss(EnemyController.ClassType.TrollWarlord, new Vector3(10f, 0f, 0f), 600f);
		PlayerController knight = Kit.Follower(PlayerController.ClassType.Knight, new Vector3(6f, 0f, 0f));
		PlayerController archer = Kit.Follower(PlayerController.ClassType.Archer, new Vector3(7f, 0f, 2f));
		PlayerController mage = Kit.Follower(PlayerController.ClassType.Mage, new Vector3(20f, 0f, 8f));
		TrollWarlordSlashSpellBook slash = SlashBook();
		Cast(slash, warlord, knight);
		EngineHost.Frame();
		Kit.Log("during the delay: attackable " + warlord.ModIsUnitAttackAble);
		EngineHost.Run(0.3f);
		Kit.Log("slashing (" + Clip(warlord) + "): attackable " + warlord.ModIsUnitAttackAble);
		EngineHost.Run(1.2f);
		Kit.Log("extra clip " + Clip(warlord) + "; " + Hp(knight, archer, mage));
		EngineHost.Run(0.6f);
		Kit.Log("slash done: attackable " + warlord.ModIsUnitAttackAble);
		Kit.Log("recast at once:");
		// Counting the frame and the three Runs (0.3, 1.2 and 0.6 s), this recast comes about 2.1
		// s after the first, before the 3 s coolDown has passed.
		Cast(slash, warlord, knight);

		TrollWarlordPreEmptiveSpellbook preEmptive = PreEmptiveBook();
		Kit.Log("pre-emptive aimed at the Mage, the Archer nearest within 12:");
		Cast(preEmptive, warlord, mage);
		EngineHost.Run(2.5f);
		Kit.Log("  " + Hp(knight, archer, mage));
		// At (40,0,0) the nearest unit, the Mage, is about 21.5 away, so no one lies within 12.
		warlord.transform.position = new Vector3(40f, 0f, 0f);
		Kit.Log("warlord at " + warlord.transform.position + ", nobody within 12, aimed at the Mage:");
		Cast(preEmptive, warlord, mage);
		EngineHost.Run(1.5f);
		Kit.Log("  " + Hp(knight, archer, mage));
	}

	static void RingMasterActs()
	{
		Kit.Log("== Ring master: clone and change form ==");
		Kit.NewScene();
		Arena();
		// Only ChangeForm is added here, so the Morph book later names a clip this boss was not
		// given. The goblin (2 away) and the troll (about 2.2) fall inside the clone's 4 units;
		// the far goblin, about 18.4 away, does not.
		EnemyController master = Boss(EnemyController.ClassType.RingMaster, new Vector3(12f, 0f, -4f), 80f, Kit.Clip("ChangeForm", 8, 10f, 5));
		EnemyController goblin = Kit.Enemy(EnemyController.ClassType.Goblin, new Vector3(14f, 0f, -4f), 50f);
		EnemyController troll = Kit.Enemy(EnemyController.ClassType.Troll, new Vector3(11f, 0f, -6f), 50f);
		EnemyController farGoblin = Kit.Enemy(EnemyController.ClassType.Goblin, new Vector3(30f, 0f, 0f), 50f);
		PlayerController knight = Kit.Follower(PlayerController.ClassType.Knight, new Vector3(4f, 0f, -4f));
		PlayerController priest = Kit.Follower(PlayerController.ClassType.Priest, new Vector3(5f, 0f, -2f));
		PlayerController archer = Kit.Follower(PlayerController.ClassType.Archer, new Vector3(-6f, 0f, 0f));
		RingMasterCloneSpellBook clone = CloneBook();
		clone.OnCastingSpell += _book => Kit.Log("  t=" + Time.time.ToString("0.00") + " the clone appears");
		Kit.Log("before: " + Hp(master, goblin, troll, farGoblin));
		Cast(clone, master);
		EngineHost.Run(1.5f);
		Kit.Log("clone: " + Hp(master, goblin, troll, farGoblin));
		// Aimed at the Knight at (4,0,-4): the Priest, about 2.2 from it, lies inside the 3-unit
		// area, while the Archer, about 10.8 away, does not.
		Cast(ChangeFormBook(master, "ChangeForm"), master, knight);
		EngineHost.Run(0.3f);
		Kit.Log("changing form (" + Clip(master) + "): " + Hp(knight, priest, archer));
		EngineHost.Run(1f);
		Kit.Log("changed form: " + Hp(knight, priest, archer));
		Kit.Log("a second change-form book naming a clip the ring master lacks, \"Morph\":");
		RingMasterChangeFormSpellBook morph = ChangeFormBook(master, "Morph");
		Cast(morph, master, archer);
		EngineHost.Run(0.4f);
		// animationName is read back from the book after 0.4 s to show what it holds when the boss
		// lacks the named clip.
		Kit.Log("  clip name now \"" + Kit.Get(morph, "animationName") + "\", cast done at once: " + Hp(knight, priest, archer));
	}

	static void TapChannel()
	{
		Kit.Log("== Ring master: shielded channel, tap to cancel ==");
		Kit.NewScene();
		Arena();
		EnemyController master = Boss(EnemyController.ClassType.RingMaster, new Vector3(10f, 0f, 0f), 70f);
		PlayerController knight = Kit.Follower(PlayerController.ClassType.Knight, new Vector3(5f, 0f, 0f));
		PlayerController mage = Kit.Follower(PlayerController.ClassType.Mage, new Vector3(-5f, 0f, 5f));
		BossTapSpellBook shield = TapBook(3);
		// The first pass taps 3 times, equal to numOfTapToCancel; the second pass taps only 2.
		for (int taps = 3; taps >= 2; taps--)
		{
			Kit.Log("cast; the player taps the boss " + taps + " times (3 cancel):");
			Cast(shield, master);
			EngineHost.Run(1.5f);
			// The tap prefab's instance is looked up by its "(Clone)" name under the boss; null
			// means no finger is shown.
			Transform finger = master.transform.FindChild("Finger Tap(Clone)");
			Kit.Log("  channelling (" + Clip(master) + "), finger shown " + (finger != null) + "; self-cast glow: " + Hp(master));
			if (taps == 3)
			{
				Kit.Log("  recast while channelling:");
				// Only on the first pass, while that cast is still channelling.
				Cast(shield, master);
			}
			for (int i = 0; i < taps; i++)
			{
				// Each tap is an OnMouseDown message to the boss, followed by one frame so each
				// arrives in its own frame.
				master.SendMessage("OnMouseDown");
				EngineHost.Frame();
			}
			// Runs past the 2 s channelingTime before the finger and health are logged.
			EngineHost.Run(2.5f);
			Kit.Log("  after: finger shown " + (master.transform.FindChild("Finger Tap(Clone)") != null) + "; " + Hp(knight, mage));
			EngineHost.Run(0.5f);
		}
	}

	static void TotemBuff()
	{
		Kit.Log("== Troll warlord: totem buff ==");
		Kit.NewScene();
		Arena();
		// The goblin and troll stand 1 unit from the two totem spawn points, and the warlord is 8
		// away from each at x 18.
		EnemyController warlord = Boss(EnemyController.ClassType.TrollWarlord, new Vector3(18f, 0f, 0f), 600f);
		EnemyController goblin = Kit.Enemy(EnemyController.ClassType.Goblin, new Vector3(10f, 0f, 6f), 40f);
		EnemyController troll = Kit.Enemy(EnemyController.ClassType.Troll, new Vector3(10f, 0f, -6f), 40f);
		Cast(BuffBook(), warlord);
		EngineHost.Run(2.5f);
		Kit.Log("t=2.5 attackable " + warlord.ModIsUnitAttackAble + ": " + Hp(goblin, troll));
		EngineHost.Run(4.5f);
		List<Transform> totems = new List<Transform>();
		// The transforms are kept so the same totems can be checked after the wave trigger,
		// because FindObjectsOfType skips inactive objects.
		foreach (AreaSpell totem in Object.FindObjectsOfType<AreaSpell>())
		{
			totems.Add(totem.transform);
			Kit.Log("  " + totem.name + " at " + totem.transform.position);
		}
		Kit.Log("t=7 " + Hp(goblin, troll));
		Kit.Log("wave 3 triggers:");
		EnemyController.TriggerWave("Wave 3");
		EngineHost.Run(1f);
		foreach (Transform totem in totems) Kit.Log("  " + totem.name + " standing " + totem.gameObject.activeSelf);
		Kit.Log("warlord attackable " + warlord.ModIsUnitAttackAble);
	}

	static void WorzulChargeBombard()
	{
		Kit.Log("== Worzul: charge and bombard ==");
		Kit.NewScene();
		Arena();
		EnemyController worzul = Boss(EnemyController.ClassType.Worzul, new Vector3(40f, 0f, 0f), 800f, Kit.Clip("Burrow", 5, 10f));
		// Three followers stand within about 9.4 of each other near x -34, while the Archer stands
		// alone at (0,0,35). From Worzul at (40,0,0) the Archer is nearest, about 53 away.
		PlayerController[] party =
		{
			Kit.Follower(PlayerController.ClassType.Knight, new Vector3(-35f, 0f, 0f)),
			Kit.Follower(PlayerController.ClassType.Priest, new Vector3(-31f, 0f, 4f)),
			Kit.Follower(PlayerController.ClassType.Mage, new Vector3(-36f, 0f, -4f)),
			Kit.Follower(PlayerController.ClassType.Archer, new Vector3(0f, 0f, 35f)),
		};
		WorzulChargeBombardSpellbook charge = ChargeBook(worzul);
		charge.OnCastingSpell += _book => Kit.Log("  t=" + Time.time.ToString("0.00") + " charge from " + worzul.transform.position);
		Cast(charge, worzul);
		// Two passes for chargeCount 2. Each runs 1.05 s to the surfacing and then watches 1.3 s
		// of rings, 2.35 s per pass.
		for (int i = 0; i < 2; i++)
		{
			EngineHost.Run(1.05f);
			Kit.Log("  surfaced at " + worzul.transform.position + ", attackable " + worzul.ModIsUnitAttackAble);
			WatchRings(1.3f);
		}
		EngineHost.Run(2f);
		Kit.Log("done: attackable " + worzul.ModIsUnitAttackAble + "; " + Hp(party));
	}

	static void MorgukLeap()
	{
		Kit.Log("== Morguk: leap stun ==");
		Kit.NewScene();
		Arena(new Vector3(-20f, 0f, 20f));
		EnemyController morguk = Boss(EnemyController.ClassType.Morguk, new Vector3(30f, 0f, 0f), 700f, Kit.Clip("Channel", 6, 10f), Kit.Clip("Leap", 6, 10f, 5));
		PlayerController[] party =
		{
			Kit.Follower(PlayerController.ClassType.Tanker, new Vector3(18f, 0f, 0f)),
			Kit.Follower(PlayerController.ClassType.Archer, new Vector3(0f, 0f, 10f)),
			Kit.Follower(PlayerController.ClassType.Mage, new Vector3(-5f, 0f, -5f)),
		};
		Kit.Log("the Tanker stands nearest, 12 away; the Archer 31.6, the Mage 35.4");
		Cast(LeapBook(), morguk);
		// Three passes for totalJumpRound 3. The first watch is 1.15 s and the others 1.2 s, 3.55
		// s in all.
		for (int i = 0; i < 3; i++)
		{
			WatchRings(i == 0 ? 1.15f : 1.2f);
			Kit.Log("  landed at " + morguk.transform.position + ", attackable " + morguk.ModIsUnitAttackAble + "; " + Hp(party));
		}
		EngineHost.Run(0.2f);
		Kit.Log("done (" + Clip(morguk) + "): attackable " + morguk.ModIsUnitAttackAble);
	}

	static void FireSpearBarrage()
	{
		Kit.Log("== Troll warlord: fire spear barrage ==");
		Kit.NewScene();
		Arena(new Vector3(-10f, 0f, 0f));
		EnemyController warlord = Boss(EnemyController.ClassType.TrollWarlord, new Vector3(25f, 0f, 0f), 600f);
		// From the warlord at (25,0,0) the Mage is 15 away, the Knight about 20.4 and the Archer
		// about 22.6.
		PlayerController[] party =
		{
			Kit.Follower(PlayerController.ClassType.Knight, new Vector3(5f, 0f, 4f)),
			Kit.Follower(PlayerController.ClassType.Archer, new Vector3(3f, 0f, -5f)),
			Kit.Follower(PlayerController.ClassType.Mage, new Vector3(10f, 0f, 0f)),
		};
		Cast(SpearBook(), warlord);
		// 4.5 s in all after the cast: 1.5 s to the first log, 2 s more of rings, then 1 s before
		// the last log.
		WatchRings(1.5f);
		Kit.Log("round 1 (" + Clip(warlord) + "), attackable " + warlord.ModIsUnitAttackAble + "; " + Hp(party));
		WatchRings(2f);
		EngineHost.Run(1f);
		Kit.Log("done (" + Clip(warlord) + "), attackable " + warlord.ModIsUnitAttackAble + "; " + Hp(party));
	}
	#endregion
}
