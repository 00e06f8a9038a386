/*
 * Checks projectiles, spell books and the spell library in a battle scene built by
 * BattleSpellsScene.Setup. Time is advanced with EngineHost, and the tests read enemy hit points,
 * unit health, animator clips and the AreaSpell objects that appear. Spell book prefabs come from
 * SpellBooksLibrary.Instance, and some tests change their fields with Kit.Set before equipping
 * them. Helpers compare positions to within 0.01 units and record where each distinct AreaSpell
 * first appears during a time window. The Rules region covers target caps and ordering, flight
 * times and arcs, placement modes, trigger timeouts, library fallbacks and stacking groups.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Bullet = BulletController.BulletType;
using Class = PlayerController.ClassType;

public class SpellTests
{
	/// <summary>
	/// Returns the library's book for a skill. Every test that edits a book through Kit.Set does so
	/// before calling Equip for that skill.
	/// </summary>
	static BaseSpellBook Prefab(UnitSkill _skill)
	{
		return SpellBooksLibrary.Instance.GetSpellBook(_skill);
	}

	static void Near(Vector3 _expected, Vector3 _actual)
	{
		// Passes when the vectors are less than 0.01 apart. On failure both vectors are put into
		// the message.
		Assert.True(Vector3.Distance(_expected, _actual) < 0.01f, "expected " + _expected + ", got " + _actual);
	}

	static List<Vector3> AreaSpellsSeen(float _seconds)
	{
		// The set holds spell references, so each AreaSpell is recorded only once, at the position
		// where it was first found. Any spell created and gone within the same frame is never
		// seen.
		HashSet<AreaSpell> seen = new HashSet<AreaSpell>();
		List<Vector3> positions = new List<Vector3>();
		// Steps one frame at a time until Time.time passes the start time plus the given seconds.
		// The positions are returned in the order the spells were first seen.
		for (float end = Time.time + _seconds; Time.time < end; )
		{
			EngineHost.Frame();
			foreach (AreaSpell spell in UnityEngine.Object.FindObjectsOfType<AreaSpell>())
			{
				if (seen.Add(spell)) positions.Add(spell.transform.position);
			}
		}
		return positions;
	}

	#region Projectiles and spell books
	[Fact]
	public void Projectiles_LandWithTheirHitSoundAndArePooled()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		BulletController arrow = null, fireball = null;
		// Output printed during the flights is captured, so the hit sounds can be checked as "play
		// <name>" lines.
		string output = Printed.While(() =>
		{
			arrow = BulletController.FireCurve(Bullet.Arrow, Vector3.zero, new Vector3(10f, 0f, 4.5f), 1f, 1.2f);
			fireball = BulletController.FireStraight(Bullet.Fireball, new Vector3(0f, 0f, -3f), new Vector3(12f, 0f, -3f), 0.8f);
			BulletController.FireSpawn(Bullet.Bomb, new Vector3(5f, 0f, 5f), 0.5f);
			EngineHost.Run(2f);
		});
		// The arrow aimed at (10, 0, 4.5) comes to rest at (10, 0, 4). The straight fireball rests
		// exactly on its target.
		Near(new Vector3(10f, 0f, 4f), arrow.transform.position);
		Near(new Vector3(12f, 0f, -3f), fireball.transform.position);
		Assert.False(arrow.enabled);
		foreach (string sound in new[] { "SFX_Arrow_Hit", "SFX_Fireball_Hit", "SFX_Bomb_Hit" }) Assert.Contains("play " + sound, output);
		// The landed arrow is disabled and handed back by the next FireCurve call. A second arrow
		// fired while that one is in flight is a different object.
		BulletController next = BulletController.FireCurve(Bullet.Arrow, Vector3.zero, new Vector3(6f, 0f, 0.5f), 2f, 0.6f);
		Assert.Same(arrow, next);
		Assert.NotSame(arrow, BulletController.FireCurve(Bullet.Arrow, Vector3.zero, new Vector3(6f, 0f, 0.5f), 2f, 0.6f));
	}

	[Fact]
	public void RangeSpell_HitsTheTwoNearestEnemiesOnLanding()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		PlayerController mage = BattleSpellsScene.Unit("Mage", Class.Mage, new Vector3(2f, 0f, 1f));
		// Measured from the mage at (2, 0, 1), A is about 4.1 units away, B about 7.2, C about 10
		// and D 28.
		EnemyController[] enemies = { BattleSpellsScene.Foe("A", new Vector3(6f, 0f, 0f)), BattleSpellsScene.Foe("B", new Vector3(-4f, 0f, 5f)),
			BattleSpellsScene.Foe("C", new Vector3(3f, 0f, -9f)), BattleSpellsScene.Foe("D", new Vector3(30f, 0f, 0f)) };
		BattleSpellsScene.Cast(BattleSpellsScene.Equip(UnitSkill.Flarewave, mage), Kit.Cast(mage));
		BulletController[] shots = new BulletController[0];
		// Waits, for at most the first 2 seconds of scene time, until the first enabled bullets
		// exist. Exactly two must appear, and the first one appears at (3, 0, 3).
		while (shots.Length == 0 && Time.time < 2f)
		{
			EngineHost.Frame();
			shots = Array.FindAll(UnityEngine.Object.FindObjectsOfType<BulletController>(), b => b.enabled);
		}
		Assert.Equal(2, shots.Length);
		Near(new Vector3(3f, 0f, 3f), shots[0].transform.position);
		EngineHost.Run(2f);
		// Only the two nearest enemies, A and B, lose 30 and end at 70.
		Assert.Equal(new[] { 70f, 70f, 100f, 100f }, Array.ConvertAll(enemies, e => e.GetCurrentHp()));
	}

	[Fact]
	public void AreaSpell_SpreadsThreeShotsFromTheMidpoint()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		PlayerController mage = BattleSpellsScene.Unit("Mage", Class.Mage, Vector3.zero);
		EnemyController far = BattleSpellsScene.Foe("Far", new Vector3(12f, 0f, 0f)), mid = BattleSpellsScene.Foe("Mid", new Vector3(4.5f, 0f, 0.5f));
		EnemyController back = BattleSpellsScene.Foe("Back", new Vector3(-2f, 0f, 3f));
		BattleSpellsScene.Cast(BattleSpellsScene.Equip(UnitSkill.FrostNova, mage), Kit.Cast(mage, far));
		// FrostNova must create three area spells. One lands at (4, 0, 0) and all three lie 4
		// units from the caster at the origin. The far target is untouched, while the other two
		// take 20 each.
		List<Vector3> spells = AreaSpellsSeen(1.2f);
		Assert.Equal(3, spells.Count);
		Assert.Contains(spells, p => Vector3.Distance(p, new Vector3(4f, 0f, 0f)) < 0.01f);
		Assert.All(spells, p => Assert.Equal(4f, p.magnitude, 2));
		Assert.Equal(new[] { 100f, 80f, 80f }, new[] { far.GetCurrentHp(), mid.GetCurrentHp(), back.GetCurrentHp() });
	}

	[Fact]
	public void MeleeSpell_BashesPlaysItsExtraClipAndChains()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		PlayerController knight = BattleSpellsScene.Unit("Knight", Class.Knight, Vector3.zero, Kit.Clip("Shield", 5, 10f));
		EnemyController goblin = BattleSpellsScene.Foe("Goblin", new Vector3(2f, 0f, 0f));
		tk2dSpriteAnimator animator = knight.GetComponent<tk2dSpriteAnimator>();
		// Might bashes the goblin down to 75 within 0.6 seconds.
		BattleSpellsScene.Cast(BattleSpellsScene.Equip(UnitSkill.Might, knight), Kit.Cast(knight, goblin));
		EngineHost.Run(0.6f);
		Assert.Equal(75f, goblin.GetCurrentHp());
		bool shield = false;
		// The loop checks every frame for 2.4 seconds. The "Shield" clip must play at some point,
		// and the chained hit brings the goblin to 60.
		for (float end = Time.time + 2.4f; Time.time < end; EngineHost.Frame()) shield |= animator.CurrentClip.name == "Shield";
		Assert.True(shield);
		Assert.Equal(60f, goblin.GetCurrentHp());
	}

	[Fact]
	public void ChannelSpell_HealsNearbyUnitsAfterTheChannel()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		PlayerController priest = BattleSpellsScene.Unit("Priest", Class.Priest, Vector3.zero, Kit.Clip("Channel", 4, 8f, -1, true));
		PlayerController knight = BattleSpellsScene.Unit("Knight", Class.Knight, new Vector3(3f, 0f, 0f)), mage = BattleSpellsScene.Unit("Mage", Class.Mage, new Vector3(20f, 0f, 0f));
		// Both allies drop to 40. The knight at 3 units is near the priest and the mage at 20 is
		// not.
		knight.IncrementHealth(-60);
		mage.IncrementHealth(-60);
		BattleSpellsScene.Cast(BattleSpellsScene.Equip(UnitSkill.Bless, priest), Kit.Cast(priest));
		// At 1.4 seconds the priest is still in the looping channel clip and no one has been
		// healed yet.
		EngineHost.Run(1.4f);
		Assert.Equal("Channel", priest.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		Assert.Equal(40, knight.Health);
		EngineHost.Run(1.5f);
		// After the channel the knight gains 40 and reaches 80. The far mage stays at 40.
		Assert.Equal(new[] { 80, 40 }, new[] { knight.Health, mage.Health });
		CastSpellInfo info = Kit.Cast(priest);
		// A cast with no animator must still heal; the knight reaches 100 within 1.6 seconds.
		info.animator = null;
		BattleSpellsScene.Cast(BattleSpellsScene.Equip(UnitSkill.Bless, priest), info);
		EngineHost.Run(1.6f);
		Assert.Equal(100, knight.Health);
	}

	static EnemyController StrikeWith(params int[] _eventFrames)
	{
		tk2dSpriteAnimationClip volley = Kit.Clip("Volley", 12, 8f);
		// Frame i of the list gets the event "Shot" + (i + 1), so StrikeWith(1, 5, 9) puts Shot1,
		// Shot2 and Shot3 on frames 1, 5 and 9.
		for (int i = 0; i < _eventFrames.Length; i++) volley.frames[_eventFrames[i]].eventInfo = "Shot" + (i + 1);
		// The archer also gets a "Bow Down" clip, which the tests treat as the end clip of the
		// spell.
		PlayerController archer = BattleSpellsScene.Unit("Archer", Class.Archer, Vector3.zero, volley, Kit.Clip("Bow Down", 6, 12f, 3));
		EnemyController goblin = BattleSpellsScene.Foe("Goblin", new Vector3(6f, 0f, 0f));
		BattleSpellsScene.Cast(BattleSpellsScene.Equip(UnitSkill.BladeFury, archer), Kit.Cast(archer, goblin));
		return goblin;
	}

	[Fact]
	public void MultiTriggerSpell_HitsOnEachTriggerThenOnTheEndClip()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		EnemyController goblin = StrikeWith(1, 5, 9);
		// The three triggers bring the goblin to 70 by 1.3 seconds. The end clip then brings it to
		// 50, and the archer returns to "Idle".
		EngineHost.Run(1.3f);
		Assert.Equal(70f, goblin.GetCurrentHp());
		EngineHost.Run(1.2f);
		Assert.Equal(50f, goblin.GetCurrentHp());
		Assert.Equal("Idle", UnityEngine.Object.FindObjectOfType<PlayerController>().GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
	}

	[Fact]
	public void Library_GivesTheBookOfASkillAndTheBooksOfALevel()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		BaseSpellBook book = SpellBooksLibrary.Instance.GetSpellBook(UnitSkill.Might);
		Assert.IsType<MeleeSpellBook>(book);
		Assert.Equal(UnitSkill.Might, book.UnitSkill);
		// GetSpellBooks(Class, level) returns the books for that class and level. Here the first
		// mage book at level 2 is checked by its spellbookName field.
		Assert.Equal("Frost Ring", SpellBooksLibrary.Instance.GetSpellBooks(Class.Mage, 2)[0].spellbookName);
	}

	[Fact]
	public void Stacking_SameGroupRefusedOtherGroupStacks()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		// Chivalry and HeroCall are refused as a stack, while Chivalry and FrostNova may stack.
		// Both id managers give the same answers.
		Assert.False(SpellsIdManager.Instance.IsStackable(UnitSkill.Chivalry, UnitSkill.HeroCall));
		Assert.True(SpellsIdManager.Instance.IsStackable(UnitSkill.Chivalry, UnitSkill.FrostNova));
		Assert.False(SpellBooksIdManager.Instance.IsStackable(UnitSkill.Chivalry, UnitSkill.HeroCall));
		Assert.True(SpellBooksIdManager.Instance.IsStackable(UnitSkill.Chivalry, UnitSkill.FrostNova));
	}
	#endregion

	#region Rules
	[Theory]
	[InlineData(3, 3)]
	[InlineData(6, 4)]
	public void NearestTargets_AreCappedNearestFirst(int _maxTargets, int _hits)
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		Kit.Set(Prefab(UnitSkill.Flarewave), "maxTargetCount", _maxTargets);
		PlayerController mage = BattleSpellsScene.Unit("Mage", Class.Mage, Vector3.zero);
		EnemyController[] enemies = new EnemyController[5];
		// Enemies are created from E4 down to E0, so creation order differs from distance. E0 to
		// E3 stand at x 3, 5, 7 and 9, and E4 stands at x 40.
		for (int i = 4; i >= 0; i--) enemies[i] = BattleSpellsScene.Foe("E" + i, new Vector3(i == 4 ? 40f : 3f + 2f * i, 0f, 2f));
		BattleSpellsScene.Cast(BattleSpellsScene.Equip(UnitSkill.Flarewave, mage), Kit.Cast(mage));
		EngineHost.Run(3f);
		// A cap of 3 hits E0 to E2. A cap of 6 hits only four enemies, because E4 is out of reach.
		for (int i = 0; i < enemies.Length; i++) Assert.Equal(i < _hits ? 70f : 100f, enemies[i].GetCurrentHp());
	}

	[Fact]
	public void NearestTargets_SkipTheChainTargetsAndTheCaster()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		PlayerController mage = BattleSpellsScene.Unit("Mage", Class.Mage, Vector3.zero);
		EnemyController[] enemies = { BattleSpellsScene.Foe("A", new Vector3(3f, 0f, 2f)), BattleSpellsScene.Foe("B", new Vector3(6f, 0f, 2f)), BattleSpellsScene.Foe("C", new Vector3(9f, 0f, 2f)) };
		CastSpellInfo info = Kit.Cast(mage);
		info.chainTargets = new BetterList<Transform>();
		// Enemy A is listed as a chain target, so it is skipped and B and C are the ones hit.
		info.chainTargets.Add(enemies[0].transform);
		BattleSpellsScene.Cast(BattleSpellsScene.Equip(UnitSkill.Flarewave, mage), info);
		EngineHost.Run(3f);
		Assert.Equal(new[] { 100f, 70f, 70f }, Array.ConvertAll(enemies, e => e.GetCurrentHp()));

		BaseSpellBook heal = Prefab(UnitSkill.Flarewave);
		// The same book is turned on the Player layer with a "Mend" effect. Both allies go from 50
		// to 80, while the casting mage is skipped and stays at 50.
		Kit.Set(heal, "respondingLayer", Kit.Layer("Player"));
		Kit.Set(heal, "spellEffectPrefab", Kit.Effect("Mend", -30));
		PlayerController[] allies = { BattleSpellsScene.Unit("K", Class.Knight, new Vector3(5f, 0f, 2f)), BattleSpellsScene.Unit("P", Class.Priest, new Vector3(7f, 0f, 2f)) };
		foreach (PlayerController unit in new[] { mage, allies[0], allies[1] }) unit.IncrementHealth(-50);
		BattleSpellsScene.Cast(BattleSpellsScene.Equip(UnitSkill.Flarewave, mage), Kit.Cast(mage));
		EngineHost.Run(3f);
		Assert.Equal(new[] { 50, 80, 80 }, new[] { mage.Health, allies[0].Health, allies[1].Health });
	}

	[Theory]
	[InlineData(false, 0f, 6f, 0f, 2f)]
	[InlineData(true, 7f, 3f, 4f, 1f)]
	public void Duration_OfAnArcCountsTwiceTheHeightAStraightShotNone(bool _straight, float _startY, float _targetX, float _targetZ, float _seconds)
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		// GetDuration is non-public and is reached through reflection. It is called on the
		// Flarewave book with 5, 4, a start point, a target point and the straight flag.
		MethodInfo duration = typeof(RangeSpellBook).GetMethod("GetDuration", BindingFlags.Instance | BindingFlags.NonPublic);
		// The arc to (6, 0, 0) must take 2 seconds. The straight shot from a height of 7 to (3, 0,
		// 4) must take 1 second.
		object seconds = duration.Invoke(Prefab(UnitSkill.Flarewave), new object[] { 5f, 4f, new Vector3(0f, _startY, 0f), new Vector3(_targetX, 0f, _targetZ), _straight });
		Assert.Equal(_seconds, (float)seconds, 3);
	}

	[Theory]
	[InlineData(0f, 4.5f, 1f, 5.196f)]
	[InlineData(0f, 2.5f, 6f, 5.530f)]
	public void BezierPath_PeaksTwoAboveTheHigherEndUnlessTheHeightClearsIt(float _startZ, float _endZ, float _height, float _peak)
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		BulletController arrow = BulletController.FireCurve(Bullet.Arrow, new Vector3(0f, 0f, _startZ), new Vector3(10f, 0f, _endZ), _height, 1.2f);
		// The first value from Flight is compared to the expected peak within 0.02. Those peaks
		// are 5.196 for height 1 and 5.530 for height 6.
		Assert.InRange(BattleSpellsScene.Flight(1.3f, arrow)[0], _peak - 0.02f, _peak + 0.02f);
	}

	[Fact]
	public void Bullet_FlightIsCutAfterFiveSeconds()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		// The arrow is sent toward x 100. It is still flying at 4.9 seconds, is disabled by 5.1
		// seconds, and has stopped somewhere between x 50 and x 80, short of its target.
		BulletController arrow = BulletController.FireStraight(Bullet.Arrow2, Vector3.zero, new Vector3(100f, 0f, 0f), 8f);
		EngineHost.Run(4.9f);
		Assert.True(arrow.enabled);
		EngineHost.Run(0.2f);
		Assert.False(arrow.enabled);
		Assert.InRange(arrow.transform.position.x, 50f, 80f);
	}

	[Theory]
	[InlineData(UnitSkill.ArcShot, RangeAreaSpellBook.TargetMode.AtTarget, SpellType.Normal, 8f, 1)]
	[InlineData(UnitSkill.ArcShot, RangeAreaSpellBook.TargetMode.MiddleBetweenCasterAndTarget, SpellType.Normal, 3f, 1)]
	[InlineData(UnitSkill.ArcShot, RangeAreaSpellBook.TargetMode.AtCaster, SpellType.Normal, 0f, 1)]
	[InlineData(UnitSkill.ArcShot, RangeAreaSpellBook.TargetMode.AtCaster, SpellType.Aura, 8f, 1)]
	[InlineData(UnitSkill.BlazeStorm, RangeAreaSpellBook.TargetMode.AtCaster, SpellType.Shield, 8f, 4)]
	public void AreaSpell_IsPlacedByTheTargetMode_AnAuraOnTheTarget(UnitSkill _skill, RangeAreaSpellBook.TargetMode _mode, SpellType _type, float _x, int _count)
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		Kit.Set(Prefab(_skill), "targetMode", _mode);
		Kit.Set(Prefab(_skill), "spellType", _type);
		// With the casting range at 6 and the troll at x 8, AtTarget lands on the troll. The
		// middle mode lands at x 3, not at x 4 halfway to the troll. AtCaster lands at x 0, but an
		// Aura still lands on the target and a Shield BlazeStorm drops four spells there.
		Kit.Set(Prefab(_skill), "castingRange", 6f);
		PlayerController archer = BattleSpellsScene.Unit("Archer", Class.Archer, Vector3.zero);
		EnemyController troll = BattleSpellsScene.Foe("Troll", new Vector3(8f, 0f, 0f), EnemyController.ClassType.Troll);
		BattleSpellsScene.Cast(BattleSpellsScene.Equip(_skill, archer), Kit.Cast(archer, troll));
		List<Vector3> spells = AreaSpellsSeen(2f);
		Assert.Equal(_count, spells.Count);
		Assert.All(spells, p => Near(new Vector3(_x, 0f, 0f), p));
	}

	[Fact]
	public void ScatteredShots_FallFirstOnTheTargetThenWithinTheArea()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		PlayerController mage = BattleSpellsScene.Unit("Mage", Class.Mage, Vector3.zero);
		EnemyController boss = BattleSpellsScene.Foe("Boss", new Vector3(20f, 0f, 10f), EnemyController.ClassType.Troll);
		BattleSpellsScene.Cast(BattleSpellsScene.Equip(UnitSkill.BlazeStorm, mage), Kit.Cast(mage, boss));
		List<Vector3> spells = AreaSpellsSeen(2f);
		// The first of the four spells lands on the boss. Every spell stays within 3 units of the
		// boss, and no "blob_shadow" objects are left afterwards.
		Assert.Equal(4, spells.Count);
		Near(boss.transform.position, spells[0]);
		Assert.All(spells, p => Assert.InRange(Vector3.Distance(p, boss.transform.position), 0f, 3f));
		Assert.Empty(Array.FindAll(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name.StartsWith("blob_shadow")));
	}

	[Fact]
	public void MeleeSpell_SelfCastMendsTheCasterAndAMissStillChains()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		PlayerController knight = BattleSpellsScene.Unit("Knight", Class.Knight, Vector3.zero, Kit.Clip("Shield", 5, 10f));
		EnemyController goblin = BattleSpellsScene.Foe("Goblin", new Vector3(2f, 0f, 0f));
		knight.IncrementHealth(-50);
		// Rejuvenation lifts the knight from 50 to 80 and does not damage the goblin.
		BattleSpellsScene.Cast(BattleSpellsScene.Equip(UnitSkill.Rejuvenation, knight), Kit.Cast(knight, goblin));
		EngineHost.Run(1.5f);
		Assert.Equal(new[] { 80f, 100f }, new[] { knight.Health, goblin.GetCurrentHp() });

		// With a hit chance of 0 the bash misses, yet the goblin still loses 15 (100 to 85), the
		// same amount the chained hit takes in the first melee test.
		Kit.Set(Prefab(UnitSkill.Might), "hitProbability", 0f);
		BattleSpellsScene.Cast(BattleSpellsScene.Equip(UnitSkill.Might, knight), Kit.Cast(knight, goblin));
		EngineHost.Run(3f);
		Assert.Equal(85f, goblin.GetCurrentHp());
	}

	[Fact]
	public void MultiTriggerSpell_StopsWaitingAtTheTimeoutWhenATriggerIsMissing()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		// Shot3 is missing. The two hits bring the goblin to 80 by 2 seconds, and by 3 seconds the
		// wait has timed out and the end hit has brought it to 60.
		EnemyController goblin = StrikeWith(1, 5);
		EngineHost.Run(2f);
		Assert.Equal(80f, goblin.GetCurrentHp());
		EngineHost.Run(1f);
		Assert.Equal(60f, goblin.GetCurrentHp());
	}

	[Fact]
	public void MultiTriggerSpell_FinishesWithoutAnEndTriggerOrAnAnimator()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		EnemyController goblin = StrikeWith(1, 5, 9);
		PlayerController archer = UnityEngine.Object.FindObjectOfType<PlayerController>();
		// Clears the event on frame 3 of "Bow Down". The spell must still finish by 5.5 seconds,
		// leaving the goblin at 50 and the archer back in "Idle".
		archer.GetComponent<tk2dSpriteAnimator>().GetClipByName("Bow Down").frames[3].eventInfo = "";
		EngineHost.Run(5.5f);
		Assert.Equal(50f, goblin.GetCurrentHp());
		Assert.Equal("Idle", archer.GetComponent<tk2dSpriteAnimator>().CurrentClip.name);
		BaseSpellBook book = archer.GetComponentInChildren<MultiAniTriggersSpellBook>();
		CastSpellInfo info = Kit.Cast(archer, goblin);
		// A cast with no animator is followed by a normal cast. By the end the goblin has lost 10
		// more and is at 40.
		info.animator = null;
		BattleSpellsScene.Cast(book, info);
		EngineHost.Run(1.1f);
		BattleSpellsScene.Cast(book, Kit.Cast(archer, goblin));
		EngineHost.Run(0.5f);
		Assert.Equal(40f, goblin.GetCurrentHp());
	}

	[Fact]
	public void FromTopShot_FallsFromAboveItsLandingPoint()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		Kit.Set(Prefab(UnitSkill.ArcShot), "projectileType", ProjectileInfo.Type.MoveStraightFromTop);
		// The shot must start within 1 unit of the troll's position plus the offset (8, 0, 12),
		// and its first area spell lands on the troll.
		Kit.Set(Prefab(UnitSkill.ArcShot), "spawnOnTopProjectileOffset", new Vector3(0f, 0f, 12f));
		PlayerController archer = BattleSpellsScene.Unit("Archer", Class.Archer, new Vector3(-4f, 0f, 0f));
		EnemyController troll = BattleSpellsScene.Foe("Troll", new Vector3(8f, 0f, 0f), EnemyController.ClassType.Troll);
		BattleSpellsScene.Cast(BattleSpellsScene.Equip(UnitSkill.ArcShot, archer), Kit.Cast(archer, troll));
		EngineHost.Frame();
		BulletController shot = Array.Find(UnityEngine.Object.FindObjectsOfType<BulletController>(), b => b.enabled);
		Assert.True(Vector3.Distance(new Vector3(8f, 0f, 12f), shot.transform.position) < 1f, "shot starts at " + shot.transform.position);
		List<Vector3> spells = AreaSpellsSeen(2f);
		Near(troll.transform.position, spells[0]);
	}

	[Theory]
	[InlineData(UnitSkill.ArcShot, 1, 1f)]
	[InlineData(UnitSkill.BlazeStorm, 2, 1.2f)]
	public void AreaSpell_FinishesWhenTheCastClipEnds(UnitSkill _skill, int _shots, float _seconds)
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		Kit.Set(Prefab(_skill), "animationName", "Cast");
		Kit.Set(Prefab(_skill), "maxTargetCount", _shots);
		PlayerController caster = BattleSpellsScene.Unit("Caster", Class.Mage, Vector3.zero);
		EnemyController troll = BattleSpellsScene.Foe("Troll", new Vector3(8f, 0f, 0f), EnemyController.ClassType.Troll);
		BaseSpellBook book = BattleSpellsScene.Equip(_skill, caster);
		float done = -1f;
		// Records the time at which the book reports that casting is done. With the "Cast" clip,
		// one ArcShot shot is done at about 1 second and two BlazeStorm shots at about 1.2
		// seconds, with a tolerance of -0.01 to +0.1.
		book.OnCastingSpellDone += _book => done = Time.time;
		BattleSpellsScene.Cast(book, Kit.Cast(caster, troll));
		EngineHost.Run(2f);
		Assert.InRange(done, _seconds - 0.01f, _seconds + 0.1f);
	}

	[Fact]
	public void Library_FallsBackToTheEnemyAndNpcFoldersAndKeepsMissingSlots()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		SpellBooksLibrary library = SpellBooksLibrary.Instance;
		// Slam and SlowEffect return books named "Ground Slam" and "Slow Field", while Spin has no
		// book and returns null.
		Assert.Equal("Ground Slam", library.GetSpellBook(UnitSkill.Slam).name);
		Assert.Equal("Slow Field", library.GetSpellBook(UnitSkill.SlowEffect).name);
		Assert.Null(library.GetSpellBook(UnitSkill.Spin));
		// Looking up a list of skills keeps its slots in order. A skill with no book leaves a null
		// at its index instead of being dropped.
		BaseSpellBook[] books = library.GetSpellBooks(new[] { UnitSkill.Bless, UnitSkill.Stackable, UnitSkill.Flarewave });
		Assert.Equal(new[] { "Divine Gift", null, "Arcane Volley" }, Array.ConvertAll(books, b => b == null ? null : b.name));
	}

	[Fact]
	public void Library_HasNoBooksForALevelTheClassLacks()
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		// A class level with no books returns null rather than an empty array.
		Assert.Null(SpellBooksLibrary.Instance.GetSpellBooks(Class.Archer, 3));
	}

	[Theory]
	[InlineData(UnitSkill.SlowEffect, UnitSkill.SlowEffect, false, false)]
	[InlineData(UnitSkill.Stackable, UnitSkill.Stackable, true, false)]
	[InlineData(UnitSkill.SlowEffect, UnitSkill.Stackable, true, true)]
	public void Stacking_IdsOfTheUngroupedSkills(UnitSkill _current, UnitSkill _new, bool _spells, bool _books)
	{
		Kit.NewScene();
		BattleSpellsScene.Setup();
		// The rows show the two managers can disagree on ungrouped skills. For a repeated
		// Stackable, spells may stack but books may not. For SlowEffect followed by Stackable,
		// both may stack.
		Assert.Equal(_spells, SpellsIdManager.Instance.IsStackable(_current, _new));
		Assert.Equal(_books, SpellBooksIdManager.Instance.IsStackable(_current, _new));
	}
	#endregion
}
