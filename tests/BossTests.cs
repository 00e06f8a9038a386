/*
 * Exercises boss spell books: each test rebuilds the scene, places a boss and followers on the y =
 * 0 plane, casts a book through BossScene.Cast and advances time with EngineHost before it asserts
 * health, positions, clips or AreaSpell objects. Damage is summed as 100 minus Health, so
 * followers are taken to start at 100. Members named by strings, such as hitProbability, coolDown
 * and GetSpellHitLocations, break these tests only at run time when they are renamed.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using Class = PlayerController.ClassType;
using Enemy = EnemyController.ClassType;

public class BossTests
{
	static PlayerController Unit(Class _classType, float _x, float _z)
	{
		return Kit.Follower(_classType, new Vector3(_x, 0f, _z));
	}

	#region Boss spell books
	/// <summary>
	/// Rows give health after three seconds for boss, knight, archer, mage and goblin. Slash costs
	/// the knight at (6,0) and the archer at (7,2) 25 each, change form costs them 10 each, and in
	/// both the mage at (20,8) keeps 100. Clone heals the boss from 80 to 95 and the goblin from 50
	/// to 65.
	/// </summary>
	[Theory]
	[InlineData("slash", 80f, 75, 75, 100, 50f)]
	[InlineData("clone", 95f, 100, 100, 100, 65f)]
	[InlineData("change form", 80f, 90, 90, 100, 50f)]
	public void BossMeleeBooks_StrikeOrHealAroundTheirTarget(string _book, float _bossHp, int _knightHp, int _archerHp, int _mageHp, float _goblinHp)
	{
		Kit.NewScene();
		BossScene.Arena();
		EnemyController boss = BossScene.Boss(Enemy.RingMaster, new Vector3(10f, 0f, 0f), 80f, Kit.Clip("ChangeForm", 8, 10f, 5));
		EnemyController goblin = Kit.Enemy(Enemy.Goblin, new Vector3(12f, 0f, 1f), 50f);
		PlayerController knight = Unit(Class.Knight, 6f, 0f), archer = Unit(Class.Archer, 7f, 2f), mage = Unit(Class.Mage, 20f, 8f);
		if (_book == "slash") BossScene.Cast(BossScene.SlashBook(), boss, knight);
		if (_book == "clone") BossScene.Cast(BossScene.CloneBook(), boss);
		if (_book == "change form") BossScene.Cast(BossScene.ChangeFormBook(boss, "ChangeForm"), boss, knight);
		EngineHost.Run(3f);
		// Object arrays let float enemy hit points and int follower health sit in one assertion,
		// which reports all five values when it fails.
		Assert.Equal(new object[] { _bossHp, _knightHp, _archerHp, _mageHp, _goblinHp },
			new object[] { boss.GetCurrentHp(), knight.Health, archer.Health, mage.Health, goblin.GetCurrentHp() });
	}

	[Fact]
	public void TapChannel_RunningOut_CastsTheChainBlast_AfterASelfCastOnTheBoss()
	{
		Kit.NewScene();
		BossScene.Arena();
		EnemyController master = BossScene.Boss(Enemy.RingMaster, new Vector3(10f, 0f, 0f), 70f);
		PlayerController knight = Unit(Class.Knight, 5f, 0f), mage = Unit(Class.Mage, -5f, 5f);
		BossTapSpellBook tap = BossScene.TapBook(3);
		// Only the state after the second cast, made with hitProbability 1, is asserted; the first
		// cast runs with 0.
		Kit.Set(tap, "hitProbability", 0f);
		BossScene.Cast(tap, master);
		EngineHost.Run(1f);
		Kit.Set(tap, "hitProbability", 1f);
		BossScene.Cast(tap, master);
		EngineHost.Run(1.5f);
		// Mid-channel the master has healed from 70 to 75, plays Shield and carries a Finger Tap
		// child.
		Assert.Equal(75f, master.GetCurrentHp());
		Assert.Equal("Shield", master.animator.CurrentClip.name);
		Assert.NotNull(master.transform.FindChild("Finger Tap(Clone)"));
		EngineHost.Run(2.5f);
		// When the channel runs out, the blast costs both the knight, 5 away, and the mage, about
		// 15.8 away, 30 each, and the Finger Tap child is gone.
		Assert.Equal(new[] { 70, 70 }, new[] { knight.Health, mage.Health });
		Assert.Null(master.transform.FindChild("Finger Tap(Clone)"));
	}

	[Fact]
	public void TotemBuff_SummonsHealingTotems_AndClearsThemOnAWaveTrigger()
	{
		Kit.NewScene();
		BossScene.Arena();
		EnemyController warlord = BossScene.Boss(Enemy.TrollWarlord, new Vector3(18f, 0f, 0f), 600f);
		EnemyController goblin = Kit.Enemy(Enemy.Goblin, new Vector3(10f, 0f, 6f), 40f);
		EnemyController troll = Kit.Enemy(Enemy.Troll, new Vector3(10f, 0f, -6f), 40f);
		BossRandomBuffSpellBook buff = BossScene.BuffBook();
		BossScene.Cast(buff, warlord);
		EngineHost.Run(7f);
		AreaSpell[] totems = Object.FindObjectsOfType<AreaSpell>();
		Assert.Equal(2, totems.Length);
		// Over seven seconds the goblin gains 20 and the troll gains 40.
		Assert.Equal(new[] { 60f, 80f }, new[] { goblin.GetCurrentHp(), troll.GetCurrentHp() });
		// The wave trigger clears the totems and leaves the warlord attackable; a cast right after
		// keeps it attackable, and a cast five seconds later summons a new pair.
		EnemyController.TriggerWave("Wave 3");
		EngineHost.Run(1f);
		Assert.Empty(Object.FindObjectsOfType<AreaSpell>());
		Assert.True(warlord.ModIsUnitAttackAble);
		BossScene.Cast(buff, warlord);
		Assert.True(warlord.ModIsUnitAttackAble);
		EngineHost.Run(5f);
		BossScene.Cast(buff, warlord);
		EngineHost.Run(8f);
		Assert.Equal(2, Object.FindObjectsOfType<AreaSpell>().Length);
	}

	[Fact]
	public void WorzulCharge_SurfacesAroundTheSummoner_AndBombsTheCluster()
	{
		Kit.NewScene();
		SummonerController summoner = BossScene.Arena();
		EnemyController worzul = BossScene.Boss(Enemy.Worzul, new Vector3(40f, 0f, 0f), 800f, Kit.Clip("Burrow", 5, 10f));
		PlayerController[] cluster = { Unit(Class.Knight, -35f, 0f), Unit(Class.Priest, -31f, 4f), Unit(Class.Mage, -36f, -4f) };
		PlayerController archer = Unit(Class.Archer, 0f, 35f);
		BossScene.Cast(BossScene.ChargeBook(worzul), worzul);
		EngineHost.Run(1.05f);
		Vector3 first = worzul.transform.position;
		EngineHost.Run(6f);
		// After 1.05 seconds the boss from (40,0,0) surfaces at (20,0,0); six seconds on it has
		// moved but still stands 20 from the summoner.
		Assert.Equal(new Vector3(20f, 0f, 0f), first);
		Assert.NotEqual(first, worzul.transform.position);
		Assert.Equal(20f, Vector3.Distance(worzul.transform.position, summoner.transform.position), 3);
		// The cluster near (-35,0) must lose at least 80 together, while the lone archer at (0,35)
		// keeps 100.
		int damage = 0;
		foreach (PlayerController unit in cluster) damage += 100 - unit.Health;
		Assert.True(damage >= 80, "cluster damage " + damage);
		Assert.Equal(100, archer.Health);
	}

	[Fact]
	public void MorgukLeap_LandsOnTheNearestNonTanker_AndStunsAround()
	{
		Kit.NewScene();
		BossScene.Arena(new Vector3(-20f, 0f, 20f));
		EnemyController morguk = BossScene.Boss(Enemy.Morguk, new Vector3(30f, 0f, 0f), 700f, Kit.Clip("Channel", 6, 10f), Kit.Clip("Leap", 6, 10f, 5));
		PlayerController tanker = Unit(Class.Tanker, 18f, 0f), archer = Unit(Class.Archer, 0f, 10f), mage = Unit(Class.Mage, -5f, -5f);
		MorgukLeapStunSpellBook leap = BossScene.LeapBook();
		BossScene.Cast(leap, morguk);
		EngineHost.Run(4f);
		// The tanker at (18,0), closest to the boss at (30,0), keeps 100; the archer and the mage
		// lose 15 each, and the boss ends within 5 of the mage.
		Assert.Equal(new[] { 100, 85, 85 }, new[] { tanker.Health, archer.Health, mage.Health });
		Assert.True(Vector3.Distance(morguk.transform.position, mage.transform.position) < 5f);
		BossScene.Cast(leap, morguk);
		Assert.True(morguk.ModIsUnitAttackAble);
	}

	[Fact]
	public void FireSpears_EachSpearLandsOnAFollower()
	{
		Kit.NewScene();
		BossScene.Arena(new Vector3(-10f, 0f, 0f));
		EnemyController warlord = BossScene.Boss(Enemy.TrollWarlord, new Vector3(25f, 0f, 0f), 600f);
		PlayerController[] party = { Unit(Class.Knight, 5f, 4f), Unit(Class.Archer, 3f, -5f), Unit(Class.Mage, 10f, 0f) };
		TrollWarlordFireSpearSpellBook spears = BossScene.SpearBook();
		// With coolDown at 10, six rings over six seconds and 60 damage across the party are
		// expected; a recast right after leaves the warlord attackable.
		Kit.Set(spears, "coolDown", 10f);
		BossScene.Cast(spears, warlord);
		int rings = BossScene.WatchRings(6f).Count;
		int damage = 0;
		foreach (PlayerController unit in party) damage += 100 - unit.Health;
		Assert.Equal(6, rings);
		Assert.Equal(60, damage);
		BossScene.Cast(spears, warlord);
		Assert.True(warlord.ModIsUnitAttackAble);
	}

	[Fact]
	public void PreEmptive_StrikesTheNearestUnitInRange()
	{
		Kit.NewScene();
		BossScene.Arena(new Vector3(-30f, 0f, 0f));
		EnemyController warlord = BossScene.Boss(Enemy.TrollWarlord, new Vector3(10f, 0f, 0f), 600f);
		PlayerController[] party = { Unit(Class.Knight, 6f, 0f), Unit(Class.Archer, 7f, 2f), Unit(Class.Mage, 20f, 8f) };
		// Only the archer loses 20 even though the mage is the target: at (7,2) the archer is
		// about 3.61 from the warlord at (10,0), which is nearer than the knight at exactly 4.
		BossScene.Cast(BossScene.PreEmptiveBook(), warlord, party[2]);
		EngineHost.Run(2f);
		Assert.Equal(new[] { 100, 80, 100 }, System.Array.ConvertAll(party, unit => unit.Health));
	}
	#endregion

	#region Rules
	/// <summary>
	/// When three taps are needed, three taps cancel the chain and the knight keeps 100; two taps
	/// fall short and it loses 30. Each tap is an OnMouseDown message followed by one frame.
	/// </summary>
	[Theory]
	[InlineData(3, 3, 100)]
	[InlineData(3, 2, 70)]
	public void TapChannel_NumOfTapToCancelTaps_CancelTheChain(int _numOfTapToCancel, int _taps, int _hpAfter)
	{
		Kit.NewScene();
		BossScene.Arena();
		EnemyController master = BossScene.Boss(Enemy.RingMaster, new Vector3(10f, 0f, 0f), 70f);
		PlayerController knight = Unit(Class.Knight, 5f, 0f);
		BossScene.Cast(BossScene.TapBook(_numOfTapToCancel), master);
		EngineHost.Run(1.5f);
		for (int i = 0; i < _taps; i++)
		{
			master.SendMessage("OnMouseDown");
			EngineHost.Frame();
		}
		EngineHost.Run(2.5f);
		Assert.Equal(_hpAfter, knight.Health);
	}

	[Theory]
	[InlineData(-1f, 0f, 38f, -1f, 0f)]
	[InlineData(-1f, 0f, 80f, 1f, 1f)]
	public void WorzulBombard_AimsAtTheDensestPointAroundTheSummoner_TheFirstOnTies(float _dirX, float _dirZ, float _dist, float _aimX, float _aimZ)
	{
		Kit.NewScene();
		BossScene.Arena();
		EnemyController worzul = BossScene.Boss(Enemy.Worzul, new Vector3(0f, 0f, 60f), 800f);
		// Row one puts the cluster centre at (-38,0,0) and the aim at (-20,0,0); row two puts it
		// at (-80,0,0) and the aim at about (14.14,0,14.14).
		Vector3 center = new Vector3(_dirX, 0f, _dirZ).normalized * _dist;
		Vector3 aim = new Vector3(_aimX, 0f, _aimZ).normalized * 20f;
		Vector3[] cluster = { center, center + new Vector3(2f, 0f, 1f), center - new Vector3(1f, 0f, 2f) };
		foreach (Vector3 position in cluster) Unit(Class.Knight, position.x, position.z);
		WorzulMultiRangeAreaSpellBook book = ObjectPoolController.Instantiate(BossScene.BombardBook(2, 2).gameObject).GetComponent<WorzulMultiRangeAreaSpellBook>();
		CastSpellInfo info = Kit.Cast(worzul);
		info.areaOfEffect = 6f;
		// The method is non-public, so it is looked up by name; after a rename, GetMethod returns
		// null and Invoke throws.
		MethodInfo method = typeof(WorzulMultiRangeAreaSpellBook).GetMethod("GetSpellHitLocations", BindingFlags.Instance | BindingFlags.NonPublic);
		BetterList<Vector3> hits = (BetterList<Vector3>)method.Invoke(book, new object[] { 2, info, 3f });
		Assert.Equal(2, hits.size);
		Assert.True(Vector3.Distance(hits[1], aim) <= 6f, "scattered at " + hits[1]);
		// The first hit is one of the unit positions only when the cluster is under 50 away, true
		// for 38 and false for 80; the second hit lies within the area of effect, 6, of the aim.
		Assert.Equal(_dist < 50f, System.Array.IndexOf(cluster, hits[0]) >= 0);
	}

	[Fact]
	public void TotemBuff_WithTheBossAlone_SummonsNoTotems()
	{
		Kit.NewScene();
		BossScene.Arena();
		EnemyController warlord = BossScene.Boss(Enemy.TrollWarlord, new Vector3(18f, 0f, 0f), 600f);
		BossScene.Cast(BossScene.BuffBook(), warlord);
		EngineHost.Run(8f);
		// With the boss alone, no totems appear and the boss stays unattackable until a wave
		// trigger makes it attackable within one frame.
		Assert.Empty(Object.FindObjectsOfType<AreaSpell>());
		Assert.False(warlord.ModIsUnitAttackAble);
		EnemyController.TriggerWave("Wave 2");
		EngineHost.Frame();
		Assert.True(warlord.ModIsUnitAttackAble);
	}
	#endregion
}
