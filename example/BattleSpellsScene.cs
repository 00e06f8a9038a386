/*
 * Plays projectiles, ranged, area, melee, channel and multi-trigger spells, spell book lookups and
 * skill stacking in turn, logging results. Begin resets the scene and calls Setup, which registers
 * the bullet types, the shadow prefab, the spell book library built from Books and the spells id
 * manager, then runs one frame. Scenarios give units copies of the library's books through Equip
 * and start them with Cast. Time then advances through Watch, which prints health and clip
 * changes, or Flight, which tracks bullet heights frame by frame. Each library entry names its
 * book by spellbookName.
 */
using System;
using System.Linq;
using UnityEngine;
using Bullet = BulletController.BulletType;
using Class = PlayerController.ClassType;
using Enemy = EnemyController.ClassType;
using Mode = RangeAreaSpellBook.TargetMode;
using Object = UnityEngine.Object;
using Projectile = ProjectileInfo.Type;

/// <summary>
/// The battle's spells: projectiles, the units' spell books as the library hands them out, and the
/// stacking rules of skills, each played on several units.
/// </summary>
public static class BattleSpellsScene
{
	public static void Run()
	{
		Kit.Log("== battle: spells ==");
		FireProjectiles();
		CastRange();
		CastAreas();
		CastMelee();
		CastChannel();
		CastCombo();
		LookUpBooks();
		CheckStacking();
	}

	#region Builders
	/// <summary>
	/// Every scenario starts here, so each one sees a freshly built library and freshly registered
	/// bullets.
	/// </summary>
	static void Begin(string _title)
	{
		Kit.Log(_title);
		Kit.NewScene();
		Setup();
	}

	/// <summary>The stage, the bullets, the spell books with their library, the spells id manager; one frame starts the battle.</summary>
	public static void Setup()
	{
		Kit.Stage();
		// Seven bullet types: every type the books below fire, plus the Fireball and Bomb that
		// FireProjectiles fires directly.
		foreach (Bullet type in new[] { Bullet.Arrow, Bullet.Arrow2, Bullet.MagicBall, Bullet.Arcane, Bullet.Fireball, Bullet.Fireball2, Bullet.Bomb })
		{
			Kit.Bullet(type);
		}
		// The shadow prefab is registered at Prefabs/Skill/blob_shadow. CastAreas counts objects
		// whose names start with blob_shadow while meteors fall.
		EngineHost.RegisterAsset("Prefabs/Skill/blob_shadow", EngineHost.NewPrefab("blob_shadow"));
		Kit.Add<SpellBooksLibrary>(Kit.Object("Spell Books Library"), "spellBookInfos", Books());
		Kit.Add<SpellsIdManager>(Kit.Object("Spells Id Manager"));
		// This frame runs after the library and manager are added, so each scenario begins in a
		// scene that has already ticked once.
		EngineHost.Frame();
	}

	static SpellBookInfo Info(UnitSkill _skill, Class _class, string _name, int _level)
	{
		return new SpellBookInfo { unitSkill = _skill, classType = _class, spellbookName = _name, toLevel = _level };
	}

	/// <summary>The spell books in Resources and the library's entries (Missing Tome has no asset).</summary>
	public static SpellBookInfo[] Books()
	{
		// Books that set a responding layer use Enemy, except Holy Wave and Divine Gift. Those two
		// respond to Player and are cast on wounded allies.
		LayerMask enemy = Kit.Layer("Enemy"), player = Kit.Layer("Player");
		// Arcane Volley takes up to 2 targets within castingRange 15, launches from the caster
		// plus (1, 0, 2), and has coolDown 3. CastRange leans on all three of these numbers.
		Kit.Book<RangeSpellBook>("Mage", "Arcane Volley", "bulletType", Bullet.MagicBall, "projectileType", Projectile.Float,
			"maxTargetCount", 2, "castingRange", 15f, "projectileTravelSpeed", 10f, "projectileHeight", 3f, "projectileOffset", new Vector3(1f, 0f, 2f),
			"animationName", "Cast", "coolDown", 3f, "respondingLayer", enemy, "spellEffectPrefab", Kit.Effect("Arcane Hit", 30));
		Kit.Book<RangeSpellBook>("Archer", "Piercing Shot", "bulletType", Bullet.Arrow2, "projectileType", Projectile.MoveStraight,
			"projectileTravelSpeed", 20f, "projectileHeight", 1f, "animationName", "Aim", "respondingLayer", enemy, "spellEffectPrefab", Kit.Effect("Pierce", 45));
		// Frost Ring uses MiddleBetweenCasterAndTarget with castingRange 8 and areaOfEffect 2.
		// CastAreas places Goblin Mid near the point 4 along the line to its target.
		Kit.Book<RangeAreaSpellBook>("Mage", "Frost Ring", "bulletType", Bullet.Arcane, "targetMode", Mode.MiddleBetweenCasterAndTarget,
			"maxTargetCount", 3, "castingRange", 8f, "areaOfEffect", 2f, "projectileTravelSpeed", 10f, "projectileHeight", 2f,
			"respondingLayer", enemy, "areaSpellPrefab", Kit.Area("Frost", 20));
		Kit.Book<RangeAreaSpellBook>("Archer", "Fire Pillar", "bulletType", Bullet.Arrow, "targetMode", Mode.AtTarget,
			"areaOfEffect", 2f, "projectileTravelSpeed", 10f, "projectileHeight", 2f, "respondingLayer", enemy, "areaSpellPrefab", Kit.Area("Pillar", 25));
		Kit.Book<RangeAreaSpellBook>("Priest", "Holy Wave", "bulletType", Bullet.MagicBall, "targetMode", Mode.AtCaster,
			"spellType", SpellType.Wave, "areaOfEffect", 5f, "projectileTravelSpeed", 10f, "projectileHeight", 2f, "respondingLayer", player, "areaSpellPrefab", Kit.Area("Wave", -20));
		Kit.Book<MultiRangeAreaSpellBook>("Mage", "Meteor Shower", "bulletType", Bullet.Fireball2, "projectileType", Projectile.MoveStraightFromTop,
			"maxTargetCount", 4, "areaOfEffect", 3f, "areaSpellRad", 2f, "projectileTravelSpeed", 20f, "spawnOnTopProjectileOffset", new Vector3(4f, 0f, 12f),
			"respondingLayer", enemy, "areaSpellPrefab", Kit.Area("Meteor", 15));
		// Follow-up Slash is kept in a variable because Shield Bash chains to it through
		// chainSpellBook. It has no library entry of its own.
		MeleeSpellBook slash = Kit.Book<MeleeSpellBook>("Knight", "Follow-up Slash", "animationName", "Cast", "spellEffectPrefab", Kit.Effect("Slash", 15));
		Kit.Book<MeleeSpellBook>("Knight", "Shield Bash", "animationName", "Cast", "extraAnim", "Shield", "coolDown", 1f, "chainSpellBook", slash,
			"spellEffectPrefab", Kit.Effect("Bash", 25));
		Kit.Book<MeleeSpellBook>("Knight", "Second Wind", "selfCast", true, "animationName", "Cast", "spellEffectPrefab", Kit.Effect("Mend", -30));
		Kit.Book<ChannelSpellBook>("Priest", "Divine Gift", "selfCast", true, "channelTime", 1.5f, "channelAnim", "Channel", "animationName", "Cast",
			"areaOfEffect", 6f, "respondingLayer", player, "spellEffectPrefab", Kit.Effect("Gift", -40));
		// Triple Strike fires the Shot effect on the triggers Shot1 to Shot3, the same names
		// CastCombo writes into frames of the Volley clip, and fires Last Shot on Bow Down.
		Kit.Book<MultiAniTriggersSpellBook>("Archer", "Triple Strike", "animationName", "Volley", "aniSpellEffects", Triggers(Kit.Effect("Shot", 10), "Shot1", "Shot2", "Shot3"),
			"unitEndAnimationName", "Bow Down", "unitEndAnimationSpellEffect", Kit.Effect("Last Shot", 20), "multiAniSound", "SFX_Archer_Volley", "coolDown", 1f);
		// Ground Slam and Slow Field live under Enemy Spells and NPC, yet the entries below hand
		// them to a Tanker and to the Summoner.
		Kit.Book<MeleeSpellBook>("Enemy Spells", "Ground Slam", "spellEffectPrefab", Kit.Effect("Slam", 35));
		Kit.Book<AreaSpellBook>("NPC", "Slow Field", "areaSpellPrefab", Kit.Area("Slow", 5));
		// Thirteen entries, each tying a UnitSkill and a class to a book name and level. Missing
		// Tome has no book above, and Follow-up Slash has no entry.
		return new[]
		{
			Info(UnitSkill.Flarewave, Class.Mage, "Arcane Volley", 1), Info(UnitSkill.FrostNova, Class.Mage, "Frost Ring", 2),
			Info(UnitSkill.BlazeStorm, Class.Mage, "Meteor Shower", 3), Info(UnitSkill.IceArrows, Class.Archer, "Piercing Shot", 1),
			Info(UnitSkill.ArcShot, Class.Archer, "Fire Pillar", 2), Info(UnitSkill.BladeFury, Class.Archer, "Triple Strike", 2),
			Info(UnitSkill.Might, Class.Knight, "Shield Bash", 1), Info(UnitSkill.Rejuvenation, Class.Knight, "Second Wind", 2),
			Info(UnitSkill.Bless, Class.Priest, "Divine Gift", 1), Info(UnitSkill.ChainHealing, Class.Priest, "Holy Wave", 2),
			Info(UnitSkill.Slam, Class.Tanker, "Ground Slam", 1), Info(UnitSkill.SlowEffect, Class.Summoner, "Slow Field", 1),
			Info(UnitSkill.Stackable, Class.Tanker, "Missing Tome", 2),
		};
	}

	/// <summary>The book's list of animation triggers, each firing _effect.</summary>
	public static Array Triggers(BaseSpellEffect _effect, params string[] _names)
	{
		// The trigger type is a non-public nested type, so it is fetched by name through
		// reflection. Array.CreateInstance builds an array of exactly that element type, which an
		// object[] would not be.
		Type type = typeof(MultiAniTriggersSpellBook).GetNestedType("AniTriggerSpellEffects", System.Reflection.BindingFlags.NonPublic);
		Array triggers = Array.CreateInstance(type, _names.Length);
		for (int i = 0; i < _names.Length; i++)
		{
			// Every element gets its own trigger name but the same _effect object.
			object trigger = Activator.CreateInstance(type);
			Kit.Set(trigger, "triggerName", _names[i]);
			Kit.Set(trigger, "spellEffect", _effect);
			triggers.SetValue(trigger, i);
		}
		return triggers;
	}

	/// <summary>A unit's copy of the library's book for the skill, carried under the unit.</summary>
	public static BaseSpellBook Equip(UnitSkill _skill, Component _unit)
	{
		// The library's book is the template and the pool makes the copy. A skill with no book
		// returns null here, and reading gameObject from that fails, so only skills that have a
		// book can be equipped.
		GameObject prefab = SpellBooksLibrary.Instance.GetSpellBook(_skill).gameObject;
		BaseSpellBook book = ObjectPoolController.Instantiate(prefab).GetComponent<BaseSpellBook>();
		// The copy is parented to the unit at local zero, so it moves with the unit.
		book.transform.parent = _unit.transform;
		book.transform.localPosition = Vector3.zero;
		return book;
	}

	/// <summary>The unit casts: Activate runs on the book; refusals are printed.</summary>
	public static void Cast(BaseSpellBook _book, CastSpellInfo _info, Action<StaffErrorInfo> _onError = null)
	{
		// Activate runs as a coroutine on the book itself, so it only runs while the book's object
		// is active. Without _onError, each refusal prints its errorType and message.
		_book.StartCoroutine(_book.Activate(_info, _onError ?? (e => Kit.Log("  refused: " + e.errorType + " (" + e.message + ")"))));
	}

	public static EnemyController Foe(string _name, Vector3 _position, Enemy _class = Enemy.Goblin)
	{
		// The enemy is a goblin unless another class is passed, and it is renamed so that logs
		// show the given name.
		EnemyController enemy = Kit.Enemy(_class, _position);
		enemy.name = _name;
		return enemy;
	}

	/// <summary>A follower with its own name and, besides Idle and Cast, the clips given.</summary>
	public static PlayerController Unit(string _name, Class _class, Vector3 _position, params tk2dSpriteAnimationClip[] _clips)
	{
		PlayerController unit = Kit.Follower(_class, _position);
		unit.name = _name;
		tk2dSpriteAnimator animator = unit.GetComponent<tk2dSpriteAnimator>();
		// The extra clips are appended after the follower's own, so names such as Shield, Channel,
		// Volley and Bow Down become playable and the existing clips stay.
		animator.clips = animator.clips.Concat(_clips).ToArray();
		return unit;
	}

	public static float Hp(Component _unit)
	{
		EnemyController enemy = _unit as EnemyController;
		// Enemies report GetCurrentHp. Anything else is cast to PlayerController, so passing any
		// other component throws InvalidCastException.
		return enemy != null ? enemy.GetCurrentHp() : ((PlayerController)_unit).Health;
	}

	/// <summary>Runs frames, printing the units' health changes and the clips the animator starts.</summary>
	public static void Watch(float _seconds, tk2dSpriteAnimator _clipsOf, params Component[] _units)
	{
		// Records each unit's starting health; after every frame it is compared so that only
		// changes are printed.
		float[] hp = Array.ConvertAll(_units, Hp);
		string clip = "";
		// The 1e-4 slack stops an extra frame when summed frame times land a hair below end. For
		// example, with end 1.5 and Time.time 1.49999 the loop stops instead of running past 1.5.
		float end = Time.time + _seconds;
		while (Time.time < end - 1e-4f)
		{
			EngineHost.Frame();
			// clip starts empty, so the first clip seen is always printed; after that a clip
			// prints only when its name changes.
			if (_clipsOf != null && _clipsOf.CurrentClip != null && _clipsOf.CurrentClip.name != clip)
			{
				clip = _clipsOf.CurrentClip.name;
				Kit.Log(string.Format("  {0:0.00}s {1} plays {2}", Time.time, _clipsOf.name, clip));
			}
			for (int i = 0; i < _units.Length; i++)
			{
				// Health is compared as exact floats, so any change prints a line and then becomes
				// the new reference.
				if (Hp(_units[i]) == hp[i]) continue;
				Kit.Log(string.Format("  {0:0.00}s {1} HP {2} -> {3}", Time.time, _units[i].name, hp[i], Hp(_units[i])));
				hp[i] = Hp(_units[i]);
			}
		}
	}

	/// <summary>Runs frames for _seconds and gives the highest z each bullet reached.</summary>
	public static float[] Flight(float _seconds, params BulletController[] _bullets)
	{
		// Each peak starts at the bullet's z at the call and rises frame by frame, so a peak
		// between two frames is not captured.
		float[] peak = Array.ConvertAll(_bullets, b => b.transform.position.z);
		float end = Time.time + _seconds;
		while (Time.time < end - 1e-4f)
		{
			EngineHost.Frame();
			for (int i = 0; i < _bullets.Length; i++) peak[i] = Mathf.Max(peak[i], _bullets[i].transform.position.z);
		}
		return peak;
	}

	static BulletController[] Flying(Bullet _type)
	{
		// Only enabled bullets of the type count. FireProjectiles uses this to count arrows still
		// flying after landing time.
		return Array.FindAll(Object.FindObjectsOfType<BulletController>(), b => b.enabled && b.bulletType == _type);
	}

	#endregion

	static void FireProjectiles()
	{
		Begin("-- Projectiles: curve, straight, spawn; pooled reuse --");
		// Two arrows fly in opposite directions with the same last two arguments, so their peaks
		// can be compared side by side.
		BulletController right = BulletController.FireCurve(Bullet.Arrow, Vector3.zero, new Vector3(10f, 0f, 4.5f), 1f, 1.2f);
		BulletController left = BulletController.FireCurve(Bullet.Arrow, new Vector3(0f, 0f, 8f), new Vector3(-8f, 0f, 0.5f), 1f, 1.2f);
		// The fireball flies straight from (0, 3, -3) toward (12, 0, -3), and its position is
		// printed right after firing.
		BulletController fireball = BulletController.FireStraight(Bullet.Fireball, new Vector3(0f, 3f, -3f), new Vector3(12f, 0f, -3f), 0.8f);
		// Two bombs are spawned at once, and the log reads both positions back through Flying.
		BulletController.FireSpawn(Bullet.Bomb, new Vector3(5f, 0f, 5f), 0.5f);
		BulletController.FireSpawn(Bullet.Bomb, new Vector3(-5f, 0f, 5f), 0.5f);
		Kit.Log("  bombs blast at " + string.Join(" and ", Array.ConvertAll(Flying(Bullet.Bomb), b => b.transform.position.ToString())));
		Kit.Log("  fireball starts at " + fireball.transform.position + " behind its spawn flash");
		// Tracks one second of flight, then runs one more second before the landing positions are
		// printed.
		float[] peak = Flight(1f, right, left, fireball);
		Kit.Log(string.Format("  arrow peaks: z {0:0.00} (to the right), z {1:0.00} (to the left)", peak[0], peak[1]));
		EngineHost.Run(1f);
		Kit.Log("  landed: arrows at " + right.transform.position + " and " + left.transform.position + ", fireball at " + fireball.transform.position
			+ "; arrows still flying: " + Flying(Bullet.Arrow).Length);
		// A new arrow is fired after the first two have landed. ReferenceEquals tells whether it
		// is the same object as the first, and the count covers every active BulletController in
		// the scene.
		BulletController again = BulletController.FireCurve(Bullet.Arrow, Vector3.zero, new Vector3(6f, 0f, 0.5f), 2f, 0.6f);
		Kit.Log("  next arrow reuses the first one: " + ReferenceEquals(again, right) + ", bullets made: " + Object.FindObjectsOfType<BulletController>().Length);
		EngineHost.Run(1.5f);
	}

	static void CastRange()
	{
		Begin("-- Ranged spell at the nearest targets --");
		PlayerController mage = Unit("Mage", Class.Mage, new Vector3(-2f, 0f, 0f));
		// From the mage at (-2, 0, 0): Goblin B 5.4, Goblin A 8, Goblin C 10.3, Troll 32. With
		// castingRange 15 and maxTargetCount 2, the two nearest are B and A.
		EnemyController a = Foe("Goblin A", new Vector3(6f, 0f, 0f)), b = Foe("Goblin B", new Vector3(-4f, 0f, 5f));
		EnemyController c = Foe("Goblin C", new Vector3(3f, 0f, -9f)), troll = Foe("Troll", new Vector3(30f, 0f, 0f), Enemy.Troll);
		BaseSpellBook volley = Equip(UnitSkill.Flarewave, mage);
		// The first cast; frames then run until a magic ball is in flight, so its launch point can
		// be printed.
		Cast(volley, Kit.Cast(mage));
		while (Flying(Bullet.MagicBall).Length == 0) EngineHost.Frame();
		foreach (BulletController shot in Flying(Bullet.MagicBall)) Kit.Log("  shot from " + shot.transform.position + " (mage at " + mage.transform.position + " + offset (1, 0, 2))");
		Kit.Log("  the mage casts again at once:");
		// A second cast follows at once, within Arcane Volley's coolDown of 3.
		Cast(volley, Kit.Cast(mage));
		Watch(1.5f, null, a, b, c, troll);
		PlayerController archer = Unit("Archer", Class.Archer, new Vector3(-2f, 0f, -6f));
		Kit.Log("  the archer shoots Goblin C and the Troll (unknown Aim clip: it shoots at once):");
		// Each shot gets its own Equip, so the two Piercing Shot copies are separate books. The
		// archer has no Aim clip, as Unit adds none here.
		Cast(Equip(UnitSkill.IceArrows, archer), Kit.Cast(archer, c));
		Cast(Equip(UnitSkill.IceArrows, archer), Kit.Cast(archer, troll));
		Watch(2.5f, null, c, troll);
	}

	static void CastAreas()
	{
		Begin("-- Area ranged spells --");
		PlayerController mage = Unit("Mage", Class.Mage, Vector3.zero);
		// Halfway to Goblin Far at (12, 0, 0) with castingRange 8 is (4, 0, 0). Goblin Mid at
		// (4.5, 0, 0.5) is about 0.7 from that point, inside areaOfEffect 2, and Goblin Back is
		// about 6.7 away.
		EnemyController far = Foe("Goblin Far", new Vector3(12f, 0f, 0f)), mid = Foe("Goblin Mid", new Vector3(4.5f, 0f, 0.5f));
		EnemyController back = Foe("Goblin Back", new Vector3(-2f, 0f, 3f));
		Kit.Log("  Frost Ring, three shots, the first halfway (castingRange / 2) toward Goblin Far:");
		Cast(Equip(UnitSkill.FrostNova, mage), Kit.Cast(mage, far));
		Watch(1.2f, null, far, mid, back);
		foreach (AreaSpell spell in Object.FindObjectsOfType<AreaSpell>()) Kit.Log("  frost at " + spell.transform.position);
		PlayerController archer = Unit("Archer", Class.Archer, new Vector3(0f, 0f, -8f));
		// Goblin Near is about 1.4 from the Troll, within Fire Pillar's areaOfEffect 2. Goblin
		// Far, also watched, is about 8.9 from the Troll.
		EnemyController troll = Foe("Troll", new Vector3(8f, 0f, -8f), Enemy.Troll), near = Foe("Goblin Near", new Vector3(9f, 0f, -7f));
		Kit.Log("  Fire Pillar at the Troll:");
		Cast(Equip(UnitSkill.ArcShot, archer), Kit.Cast(archer, troll));
		Watch(1.5f, null, troll, near, far);
		// The knight is 3 from the priest, inside Holy Wave's areaOfEffect of 5 around the caster.
		PlayerController priest = Unit("Priest", Class.Priest, new Vector3(-10f, 0f, -10f)), knight = Unit("Knight", Class.Knight, new Vector3(-7f, 0f, -10f));
		priest.IncrementHealth(-50);
		knight.IncrementHealth(-50);
		Kit.Log("  Holy Wave from the priest, both wounded to 50:");
		Cast(Equip(UnitSkill.ChainHealing, priest), Kit.Cast(priest, knight));
		Watch(1.5f, null, priest, knight);
		EnemyController boss = Foe("Troll Chief", new Vector3(20f, 0f, 10f), Enemy.Troll);
		// From the Troll Chief: Guard 1 is about 1.4, Guard 2 about 2.2 and Guard 3 is 6. Meteor
		// Shower has areaOfEffect 3 and up to 4 targets.
		EnemyController[] guards = { Foe("Guard 1", new Vector3(21f, 0f, 11f)), Foe("Guard 2", new Vector3(18f, 0f, 9f)), Foe("Guard 3", new Vector3(26f, 0f, 10f)) };
		Kit.Log("  Meteor Shower on the Troll Chief: four falling shots scattered within 3:");
		Cast(Equip(UnitSkill.BlazeStorm, mage), Kit.Cast(mage, boss));
		EngineHost.Run(0.5f);
		// Half a second after the cast, this counts the falling Fireball2 bullets and the
		// blob_shadow objects.
		Kit.Log("  at 0.5 s: meteors falling " + Flying(Bullet.Fireball2).Length + ", shadows " + Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("blob_shadow")));
		Watch(0.8f, null, boss, guards[0], guards[1], guards[2]);
		foreach (AreaSpell spell in Object.FindObjectsOfType<AreaSpell>()) Kit.Log("  a meteor landed at " + spell.transform.position);
		EngineHost.Run(1f);
	}

	static void CastMelee()
	{
		Begin("-- Melee spells: extra clip, chain book, self cast --");
		// The Shield clip is added because Shield Bash names it as extraAnim. The goblins stand 2
		// to either side of the knight.
		PlayerController knight = Unit("Knight", Class.Knight, new Vector3(0f, 0f, 4f), Kit.Clip("Shield", 5, 10f));
		EnemyController a = Foe("Goblin A", new Vector3(2f, 0f, 4f)), b = Foe("Goblin B", new Vector3(-2f, 0f, 4f));
		BaseSpellBook bash = Equip(UnitSkill.Might, knight);
		// Casts on each goblin in turn, each followed by 3 s of watching, longer than Shield
		// Bash's coolDown of 1.
		foreach (EnemyController goblin in new[] { a, b })
		{
			Kit.Log("  Shield Bash, then the chained Follow-up Slash, on " + goblin.name + ":");
			Cast(bash, Kit.Cast(knight, goblin));
			Watch(3f, knight.GetComponent<tk2dSpriteAnimator>(), a, b);
		}
		knight.IncrementHealth(-50);
		Kit.Log("  Second Wind, a self cast, by the knight wounded to " + knight.Health + " (aimed at Goblin A):");
		// Second Wind is a self cast yet is aimed at Goblin A, and both are watched to see whose
		// health moves.
		Cast(Equip(UnitSkill.Rejuvenation, knight), Kit.Cast(knight, a));
		Watch(1.5f, null, knight, a);
	}

	static void CastChannel()
	{
		Begin("-- Channel spell --");
		PlayerController priest = Unit("Priest", Class.Priest, new Vector3(0f, 0f, -4f), Kit.Clip("Channel", 4, 8f, -1, true));
		// From the priest at (0, 0, -4): the knight is 3 away, the archer about 3.6 and the mage
		// 20. Divine Gift's areaOfEffect is 6.
		PlayerController knight = Unit("Knight", Class.Knight, new Vector3(3f, 0f, -4f)), archer = Unit("Archer", Class.Archer, new Vector3(-2f, 0f, -1f));
		PlayerController mage = Unit("Mage", Class.Mage, new Vector3(20f, 0f, -4f));
		foreach (PlayerController unit in new[] { knight, archer, mage }) unit.IncrementHealth(-60);
		Kit.Log("  Divine Gift: 1.5 s of channel, then the cast heals within 6 of the priest:");
		Cast(Equip(UnitSkill.Bless, priest), Kit.Cast(priest));
		// 3.5 s covers the 1.5 s channel and the cast after it. The priest's animator is watched
		// so its clip changes show in the log.
		Watch(3.5f, priest.GetComponent<tk2dSpriteAnimator>(), knight, archer, mage);
		Kit.Log("  the mage far away stays at " + mage.Health);
	}

	static void CastCombo()
	{
		Begin("-- Spell with several animation triggers --");
		tk2dSpriteAnimationClip volley = Kit.Clip("Volley", 12, 8f);
		// Frames 1, 5 and 9 carry the event names that Triple Strike's triggers Shot1, Shot2 and
		// Shot3 listen for.
		volley.frames[1].eventInfo = "Shot1";
		volley.frames[5].eventInfo = "Shot2";
		volley.frames[9].eventInfo = "Shot3";
		PlayerController archer = Unit("Archer", Class.Archer, Vector3.zero, volley, Kit.Clip("Bow Down", 6, 12f, 3));
		EnemyController a = Foe("Goblin A", new Vector3(6f, 0f, 0f)), b = Foe("Goblin B", new Vector3(6f, 0f, 4f));
		BaseSpellBook strike = Equip(UnitSkill.BladeFury, archer);
		// The same book is cast on both goblins in turn, 3.5 s apart, which is longer than its
		// coolDown of 1.
		foreach (EnemyController goblin in new[] { a, b })
		{
			Kit.Log("  Triple Strike on " + goblin.name + ": a shot on each Volley trigger, one on Bow Down:");
			Cast(strike, Kit.Cast(archer, goblin));
			Watch(3.5f, archer.GetComponent<tk2dSpriteAnimator>(), a, b);
		}
	}

	static void LookUpBooks()
	{
		Begin("-- Spell book lookup --");
		SpellBooksLibrary library = SpellBooksLibrary.Instance;
		// Might has a book. Slam and SlowEffect have books in other folders. Stackable's entry
		// names Missing Tome, which has no book, and Spin has no entry at all.
		foreach (UnitSkill skill in new[] { UnitSkill.Might, UnitSkill.Slam, UnitSkill.SlowEffect, UnitSkill.Stackable, UnitSkill.Spin })
		{
			BaseSpellBook book = library.GetSpellBook(skill);
			Kit.Log("  " + skill + " -> " + (book == null ? "no book" : book.name + " (" + book.GetType().Name + ", skill " + book.UnitSkill + ")"));
		}
		// An array query that mixes skills with and without books; nulls are printed as null.
		BaseSpellBook[] books = library.GetSpellBooks(new[] { UnitSkill.Bless, UnitSkill.Might, UnitSkill.Stackable, UnitSkill.Flarewave });
		Kit.Log("  Bless, Might, Stackable, Flarewave -> " + string.Join(", ", Array.ConvertAll(books, b => b == null ? "null" : b.name)));
		foreach (Class type in new[] { Class.Mage, Class.Archer })
		{
			for (int level = 1; level <= 3; level++)
			{
				// Mage entries sit at levels 1, 2 and 3, and Archer entries at 1 and twice at 2. A
				// null result is printed as none.
				BetterList<SpellBookInfo> infos = library.GetSpellBooks(type, level);
				string names = infos == null ? "none (null)" : string.Join(", ", Array.ConvertAll(infos.ToArray(), i => i.spellbookName));
				Kit.Log("  " + type + " books of level " + level + ": " + names);
			}
		}
	}

	static void CheckStacking()
	{
		Begin("-- Skill stacking --");
		// Ordered pairs, including a skill paired with itself twice. Each pair is asked of both
		// the spells id manager and the spell books id manager.
		UnitSkill[,] pairs =
		{
			{ UnitSkill.Chivalry, UnitSkill.HeroCall }, { UnitSkill.FrostNova, UnitSkill.BurstShot }, { UnitSkill.SlowEffect, UnitSkill.SlowEffect },
			{ UnitSkill.SlowEffect, UnitSkill.Might }, { UnitSkill.Stackable, UnitSkill.Stackable },
		};
		for (int i = 0; i < pairs.GetLength(0); i++)
		{
			Kit.Log(string.Format("  {0} then {1}: spells stack {2}, books stack {3}", pairs[i, 0], pairs[i, 1],
				SpellsIdManager.Instance.IsStackable(pairs[i, 0], pairs[i, 1]), SpellBooksIdManager.Instance.IsStackable(pairs[i, 0], pairs[i, 1])));
		}
	}
}
