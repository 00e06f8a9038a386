/*
 * Exercises the battle skill controllers and several small UI helpers inside a stage built by Kit
 * and BattleSkillsScene. Time is advanced with EngineHost.Frame and EngineHost.Run, and the tests
 * then assert on unit health, enemy accuracy, sprite visibility and controller flags. Every test
 * begins with Kit.NewScene; most also call Kit.Stage before adding units. Shared helpers build the
 * heal scene with chosen upgrades and cast the heal or the fume in the same call order the skill
 * button uses. The second half checks rules and edge cases such as upgrade choice, units crossing
 * a zone, thresholds and unknown inputs.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SkillTests
{
	/// <summary>
	/// Short aliases for the two class enums that many tests use.
	/// </summary>
	const PlayerController.ClassType Knight = PlayerController.ClassType.Knight;
	const EnemyController.ClassType Goblin = EnemyController.ClassType.Goblin;

	/// <summary>The stage, the summoner far off, and the heal with those upgrade levels bought.</summary>
	static HealController HealScene(params int[] _levels)
	{
		// Starts a fresh scene so that no units or controllers from an earlier test remain.
		Kit.NewScene();
		Kit.Stage();
		// The summoner is placed at z -40, well away from the origin where the heal is cast.
		BattleSkillsScene.BuildSummoner(new Vector3(0f, 0f, -40f));
		List<UpgradeFacilityManager.UpgradeItem> items = new List<UpgradeFacilityManager.UpgradeItem>();
		// Each level n becomes the UpgradeItem with underlying value n - 1, so HealScene(1, 3)
		// buys items 0 and 2. Calling it with no levels leaves the heal with no upgrades.
		foreach (int level in _levels) items.Add((UpgradeFacilityManager.UpgradeItem)(level - 1));
		return BattleSkillsScene.BuildHeal(items.ToArray());
	}

	/// <summary>Aims, stops aiming and casts at the origin, as the skill button does.</summary>
	static void CastHeal()
	{
		// One frame runs before the static aim calls, so the newly built scene has been updated
		// once.
		EngineHost.Frame();
		HealController.StartAim(Vector3.zero);
		// Aiming is stopped before Heal is called, which matches the button's sequence of start,
		// stop, then cast.
		HealController.StopAim();
		HealController.Heal(Vector3.zero);
	}

	/// <summary>Aims the fume at (3, 1) and sets it off for the skill's time.</summary>
	static FumeController CastFume()
	{
		FumeController fume = BattleSkillsScene.BuildFume();
		EngineHost.Frame();
		FumeController.StartAim();
		// The pointer is moved and a frame is then run, giving the aiming fume one update in which
		// to follow the pointer before Attack reads its position.
		BattleSkillsScene.Point(new Vector3(3f, 0f, 1f));
		EngineHost.Frame();
		// The fume is set off at its own aimed position, with 2 as the skill time.
		FumeController.Attack(fume.transform.position, 2f);
		return fume;
	}

	/// <summary>
	/// Reads activeSelf rather than activeInHierarchy, so the result reflects only this object's
	/// own flag and ignores its parents.
	/// </summary>
	static bool Shown(Component _component)
	{
		return _component.gameObject.activeSelf;
	}

	[Fact]
	public void Heal_PulsesHealUnitsInTheZoneAndReportRevivedGhosts()
	{
		// Buys upgrade items 0 and 1. The asserts below show that each pulse then heals 18.
		HealController heal = HealScene(1, 2);
		PlayerController mage = BattleSkillsScene.Unit(PlayerController.ClassType.Mage, new Vector3(-3f, 0f, 1f), 50, 200);
		// A priest at 0 health is the ghost this test expects the heal to revive.
		PlayerController ghost = BattleSkillsScene.Unit(PlayerController.ClassType.Priest, new Vector3(2f, 0f, -2f), 0);
		// At x 14 the archer is outside the heal zone, so its 20 health must stay unchanged.
		PlayerController away = BattleSkillsScene.Unit(PlayerController.ClassType.Archer, new Vector3(14f, 0f, 0f), 20);
		int regens = 0;
		HealController.OnRegen regen = _count => regens += _count;
		// onRegen is reached through the type, so the handler is removed after the run and does
		// not carry over into later tests.
		HealController.onRegen += regen;
		CastHeal();
		// Five seconds give four pulses. The mage ends at 50 + 4 × 18 = 122, the ghost at 72 and
		// alive again, and one regen is reported for that single ghost. The controller is disabled
		// once the skill ends.
		EngineHost.Run(5f);
		HealController.onRegen -= regen;

		Assert.Equal(50 + 4 * 18, mage.Health);
		Assert.Equal(4 * 18, ghost.Health);
		Assert.False(ghost.IsGhost);
		Assert.Equal(20, away.Health);
		Assert.Equal(1, regens);
		Assert.False(heal.enabled);
	}

	[Fact]
	public void Fume_AimsUnderThePointerAndBlindsEnemiesInRangeUntilItEnds()
	{
		Kit.NewScene();
		Kit.Stage();
		BattleSkillsScene.BuildSummoner(new Vector3(0f, 0f, -20f));
		// The near goblin stands 5 units from the aim point (3, 0, 1). The far goblin stands 22
		// units away.
		EnemyController near = Kit.Enemy(Goblin, new Vector3(8f, 0f, 1f));
		EnemyController far = Kit.Enemy(Goblin, new Vector3(25f, 0f, 1f));
		FumeController fume = CastFume();
		// A second Attack with 99 seconds is made while the fume is already running. The fume
		// still ends by 2.2 seconds, which shows the repeat call does not extend it.
		FumeController.Attack(fume.transform.position, 99f);
		Assert.True(Vector3.Distance(new Vector3(3f, 0f, 1f), fume.transform.position) < 0.01f);
		Assert.True(FumeController.IsFuming);
		EngineHost.Run(1f);

		// The effective accuracy is base plus modifier. A total of 30 means the blind has been
		// applied to the near goblin.
		Assert.Equal(30f, near.enemyDetail.baseAccuracy + near.enemyDetail.modAccuracy);
		Assert.True(Shown(near.ailmentAnimator));
		Assert.Equal(0f, far.enemyDetail.modAccuracy);
		Assert.False(Shown(far.ailmentAnimator));
		// The run reaches 2.2 seconds in total, which is past the 2-second fume. The blind icon
		// must now be hidden again.
		EngineHost.Run(1.2f);
		Assert.False(FumeController.IsFuming);
		Assert.False(Shown(near.ailmentAnimator));
	}

	[Fact]
	public void MobileAttacker_FindsAnEnemyInRangeAndHitsIt()
	{
		Kit.NewScene();
		Kit.Stage();
		// An archer at the origin is made a mobile attacker. It has a trap 4 units away, a goblin
		// 10 units away and a troll 50 units behind.
		PlayerController archer = BattleSkillsScene.Unit(PlayerController.ClassType.Archer, Vector3.zero, 100);
		BattleSkillsScene.Mobile(archer);
		BattleSkillsScene.Trap("Trap", new Vector3(4f, 0f, 0f));
		EnemyController goblin = Kit.Enemy(Goblin, new Vector3(10f, 0f, 0f));
		EnemyController troll = Kit.Enemy(EnemyController.ClassType.Troll, new Vector3(-50f, 0f, 0f));
		// After 1.5 seconds the archer must have chosen the goblin over the closer activated trap.
		// Only the goblin has lost health, down to 80.
		EngineHost.Run(1.5f);
		Assert.Equal(goblin.transform, archer.CurTarget);
		Assert.Equal(80f, goblin.GetCurrentHp());
		Assert.Equal(100f, troll.GetCurrentHp());
	}

	[Fact]
	public void Detection_RevealsTrapsInvisibleEnemiesAndPlantsInRange()
	{
		Kit.NewScene();
		Kit.Stage();
		PlayerController priest = BattleSkillsScene.Unit(PlayerController.ClassType.Priest, Vector3.zero, 100);
		// Sets detectionRadius to 20. The trap (8), the invisible enemy (about 7.1) and the plant
		// (about 8.5) fall inside this radius, while the far plant at 70 does not.
		PassiveSkill_Detection detection = Kit.Add<PassiveSkill_Detection>(priest.gameObject, "detectionRadius", 20f);
		EnemyTrapController trap = BattleSkillsScene.Trap("Trap", new Vector3(8f, 0f, 0f));
		PassiveSkill_Invisibility shade = BattleSkillsScene.Invisible(new Vector3(5f, 0f, -5f));
		TrollTrapController plant = BattleSkillsScene.Plant("Plant", new Vector3(6f, 0f, 6f));
		TrollTrapController farPlant = BattleSkillsScene.Plant("Far Plant", new Vector3(70f, 0f, 0f));
		// One frame runs so the new objects are registered before DetectionMode is called once.
		EngineHost.Frame();
		detection.DetectionMode(priest);

		Assert.True(trap.IsActivated);
		Assert.False(trap.HideFromMobileAttacker);
		Assert.True(shade.IsDetected);
		Assert.False(shade.GetComponent<EnemyController>().HideFromMobileAttacker);
		Assert.True(Shown(plant.sprite));
		Assert.False(Shown(farPlant.sprite));
	}

	[Fact]
	public void EndPoint_HiddenPointShowsOnlyOnItsRevealTrigger()
	{
		Kit.NewScene();
		Kit.Stage();
		EndPointController endPoint = BattleSkillsScene.BuildEndPoint();
		tk2dBaseSprite target = endPoint.transform.FindChild("Target").GetComponent<tk2dBaseSprite>();
		// The end point is given a path point that is revealed only by the trigger named "Bridge".
		EndPointController.Init(new PathPoint { position = new Vector3(-20f, 0f, 40f), revealTrigger = "Bridge" });
		// A trigger with a different name must move the point but leave its target sprite fully
		// transparent.
		EndPointController.Reveal("Gate");
		EngineHost.Run(1.1f);
		Assert.Equal(new Vector3(-20f, 0f, 40f), endPoint.transform.position);
		Assert.Equal(0f, target.color.a);
		// Only the matching trigger fades the target in; alpha reaches 1 within the 1.1-second
		// run.
		EndPointController.Reveal("Bridge");
		EngineHost.Run(1.1f);
		Assert.Equal(1f, target.color.a);
	}

	[Fact]
	public void Slider_BarTweensToTheValueAndTheListLightsItsShare()
	{
		Kit.NewScene();
		Kit.Stage();
		SliderController bar = BattleSkillsScene.Bar(Kit.Object("Unit").transform);
		// The second bar has 5 segments, so it lights a share of its sprite list instead of
		// scaling a foreground.
		SliderController list = BattleSkillsScene.Bar(Kit.Object("Mana").transform, 5);
		// At a full value the foreground is hidden, as the assert after one frame checks.
		bar.UpdateSlider(100, 100);
		EngineHost.Frame();
		Assert.False(Shown(bar.foreground));
		bool slid = false;
		bar.onSlided += () => slid = true;
		bar.UpdateSlider(50, 100);
		// A value of 3 out of 5 should light the first three segments in order.
		list.UpdateSlider(3, 5);
		// The 0.6-second run lets the bar tween from full to half. The onSlided event fires, and
		// the foreground scale ends at half the background scale.
		EngineHost.Run(0.6f);

		Assert.True(slid);
		Assert.Equal(0.5f, bar.foreground.scale.x / bar.background.scale.x, 2);
		Assert.Equal(new[] { true, true, true, false, false }, System.Array.ConvertAll(list.valueListSprite, Shown));
		// A maximum of zero must leave every segment unlit.
		list.UpdateSlider(0, 0);
		Assert.DoesNotContain(true, System.Array.ConvertAll(list.valueListSprite, Shown));
	}

	[Fact]
	public void LevelUpStar_PlaysThenEmitsAndShowsTheUnitsLevel()
	{
		Kit.NewScene();
		Kit.Stage();
		PlayerController knight = BattleSkillsScene.Unit(Knight, Vector3.zero, 100);
		// Sets the knight's level field to 3 directly, so the label has a value to show.
		Kit.Set(knight, "level", 3);
		UiInfoBarController infoBar = BattleSkillsScene.BuildInfoBar();
		LevelUpStarController star = BattleSkillsScene.BuildStar(knight.transform);
		star.PlayAnimation(3, knight);
		// At 0.9 seconds the star animation is still playing and the label is still empty. By 1.1
		// seconds it reads "3" and the level-up particle is active.
		EngineHost.Run(0.9f);
		Assert.Equal("", infoBar.levelLabel.text);
		EngineHost.Run(0.2f);
		Assert.Equal("3", infoBar.levelLabel.text);
		Assert.True(Shown(infoBar.levelUpParticle.particles[0]));
	}

	[Fact]
	public void ExtraSprite_PlaysAClipAndHidesAtItsEnd()
	{
		Kit.NewScene();
		Kit.Stage();
		ExtraSpriteController hit = BattleSkillsScene.AnimatedExtra(Kit.Object("Unit").transform, ExtraSpriteController.Type.Hit_Effect);
		Assert.False(hit.IsPlaying());
		// The third argument asks the sprite to hide when the clip ends. The assert at 0.6 seconds
		// shows it has stopped playing by then.
		hit.Play("Hit", false, true);
		Assert.True(hit.IsPlaying());
		Assert.Equal("Hit", hit.GetAnimatedSprite().Animator.CurrentClip.name);
		EngineHost.Run(0.6f);
		Assert.False(hit.IsPlaying());
	}

	[Fact]
	public void Upgrades_ByLevelAndUpdateDataFillsOnlyUntypedSettings()
	{
		Kit.NewScene();
		UpgradeController upgrades = BattleSkillsScene.BuildUpgrades();
		// Level 2 returns its two upgrades in the order "Tough" then "Sharp". Level 5 returns an
		// empty list, not null.
		Assert.Equal(new[] { "Tough", "Sharp" }, upgrades.GetUpgradeByLevel(2).ConvertAll(_l => _l.name).ToArray());
		Assert.Empty(upgrades.GetUpgradeByLevel(5));
		// Runs the "Update Data" menu command. The asserts then read the value type of each
		// level's settings and show that level 0 has no AttackSpeed setting at all.
		BattleSkillsScene.Menu(upgrades, "Update Data");
		Assert.Equal(LevelUp.UpgradeSetting.ValueType.Multi, upgrades.levelUps[0].GetUpgrade(UpgradeType.Health).valueType);
		Assert.Equal(LevelUp.UpgradeSetting.ValueType.Replace, upgrades.levelUps[1].GetUpgrade(UpgradeType.Attack).valueType);
		Assert.Equal(LevelUp.UpgradeSetting.ValueType.Add, upgrades.levelUps[2].GetUpgrade(UpgradeType.AttackRange).valueType);
		Assert.Null(upgrades.levelUps[0].GetUpgrade(UpgradeType.AttackSpeed));
	}

	[Fact]
	public void GameTime_SplitsTheTotalIntoMinutesSecondsAndTenths()
	{
		Kit.NewScene();
		// 75.37 seconds is 1 minute and 15.37 seconds. The tenths digit of 0.37 is 3.
		GameTime time = new GameTime { Total = 75.37f };
		Assert.Equal(new[] { 1, 15, 3 }, new[] { time.Minutes, time.Seconds, time.Tenths });
	}

	[Fact]
	public void Values_ComeFromTheScenesSettings()
	{
		Kit.NewScene();
		// The camera aspect is set to 4:3 before Values is added, and CameraFocusExtra is compared
		// to only 3 decimal places.
		Kit.MainCamera().aspect = 4f / 3f;
		Kit.Add<Values>(Kit.Object("Values"), "dragMoveThresholdUnit", 12f, "cameraFocusExtra", 8f);
		Assert.Equal(12f, Values.DragUnit);
		Assert.Equal(8f, Values.CameraFocusExtra, 3);
	}

	// Rules and error paths.

	[Theory]
	[InlineData(10)]
	[InlineData(22, 1, 3)]
	public void Heal_PulseAddsTheHighestSkillUpgradeOnly(int _pulse, params int[] _levels)
	{
		// With no levels one pulse heals 10. With levels 1 and 3 (items 0 and 2) one pulse heals
		// 22. The 0.6-second run allows exactly one pulse in both cases.
		HealScene(_levels);
		PlayerController knight = BattleSkillsScene.Unit(Knight, Vector3.zero, 40);
		CastHeal();
		EngineHost.Run(0.6f);
		Assert.Equal(40 + _pulse, knight.Health);
	}

	[Fact]
	public void Heal_FollowsUnitsWalkingOutOfAndIntoTheZone()
	{
		HealScene();
		// Six knights are packed into the zone in a row at z 2, from x -3 to x 2.
		for (int i = 0; i < 6; i++) BattleSkillsScene.Unit(Knight, new Vector3(i - 3f, 0f, 2f), 40);
		PlayerController leaving = BattleSkillsScene.Unit(Knight, Vector3.zero, 40);
		PlayerController coming = BattleSkillsScene.Unit(PlayerController.ClassType.Archer, new Vector3(20f, 0f, 0f), 20);
		CastHeal();
		EngineHost.Run(0.6f);
		// After the first pulse one unit walks out and another walks in. The leaver must keep only
		// that first pulse and stay at 50, and the newcomer must be healed to 50.
		leaving.transform.position = new Vector3(-20f, 0f, 0f);
		coming.transform.position = new Vector3(2f, 0f, 0f);
		EngineHost.Run(5f);
		Assert.Equal(50, leaving.Health);
		Assert.Equal(50, coming.Health);
	}

	[Fact]
	public void Fume_AimHidesOffTheTerrainAndUnderTheGui()
	{
		Kit.NewScene();
		Kit.Stage();
		tk2dSpriteAnimator sprite = BattleSkillsScene.BuildFume().transform.FindChild("Main Sprite").GetComponent<tk2dSpriteAnimator>();
		EngineHost.Frame();
		FumeController.StartAim();
		bool[] shown = new bool[3];
		// The first point is on open ground. The other two, as the test name states, lie off the
		// terrain or under the GUI, where the aim sprite must be hidden.
		Vector3[] points = { new Vector3(-10f, 0f, 5f), new Vector3(40f, 0f, 25f), new Vector3(62f, 0f, 0f) };
		for (int i = 0; i < 3; i++)
		{
			BattleSkillsScene.Point(points[i]);
			EngineHost.Frame();
			shown[i] = Shown(sprite);
		}
		Assert.Equal(new[] { true, false, false }, shown);
	}

	[Fact]
	public void Fume_EndResetsTheBlindAndEveryOtherModifier()
	{
		Kit.NewScene();
		Kit.Stage();
		BattleSkillsScene.BuildSummoner(new Vector3(0f, 0f, -20f));
		EnemyController blind = Kit.Enemy(Goblin, new Vector3(5f, 0f, 0f));
		EnemyController buffed = Kit.Enemy(Goblin, new Vector3(30f, 0f, 0f));
		// This goblin is out of the fume's range but already carries a +10 accuracy modifier.
		buffed.enemyDetail.modAccuracy = 10f;
		CastFume();
		EngineHost.Run(0.5f);
		// At 0.5 seconds the goblin in range is blinded by -50. Once the fume ends, both modifiers
		// are back to 0, including the one the fume never touched.
		Assert.Equal(-50f, blind.enemyDetail.modAccuracy);
		EngineHost.Run(2f);
		Assert.Equal(0f, blind.enemyDetail.modAccuracy);
		Assert.Equal(0f, buffed.enemyDetail.modAccuracy);
	}

	[Theory]
	[InlineData(false, 0)]
	[InlineData(true, 1)]
	public void MobileAttacker_TakesAnUnactivatedTrapOnlyWithDetection(bool _detection, int _held)
	{
		Kit.NewScene();
		Kit.Stage();
		PlayerController archer = BattleSkillsScene.Unit(PlayerController.ClassType.Archer, Vector3.zero, 100);
		// The detection component is added with its default radius. Without it, the unactivated
		// trap at 4 units is never taken into the archer's list.
		if (_detection) Kit.Add<PassiveSkill_Detection>(archer.gameObject);
		BattleSkillsScene.Mobile(archer);
		BattleSkillsScene.Trap("Trap", new Vector3(4f, 0f, 0f), false);
		EngineHost.Run(0.5f);
		Assert.Equal(_held, archer.HandlingEnemies.size);
	}

	[Fact]
	public void MobileAttacker_DropsATargetThatLeavesRangeAndTakesTheNext()
	{
		Kit.NewScene();
		Kit.Stage();
		PlayerController archer = BattleSkillsScene.Unit(PlayerController.ClassType.Archer, Vector3.zero, 100);
		BattleSkillsScene.Mobile(archer);
		EnemyController first = Kit.Enemy(Goblin, new Vector3(10f, 0f, 0f));
		EnemyController next = Kit.Enemy(Goblin, new Vector3(20f, 0f, 5f));
		EngineHost.Run(0.5f);
		// After the first target has been hit once, it is moved to x 45, out of range. The archer
		// must drop it and switch to the next goblin, and each goblin ends at 90 from a single
		// hit.
		first.transform.position = new Vector3(45f, 0f, 0f);
		EngineHost.Run(1f);
		Assert.False(archer.HandlingEnemies.Contains(first));
		Assert.Equal(next.transform, archer.CurTarget);
		Assert.Equal(90f, first.GetCurrentHp());
		Assert.Equal(90f, next.GetCurrentHp());
	}

	[Fact]
	public void Detection_RevealsOneTrapPerCallAndNoneOutOfRange()
	{
		Kit.NewScene();
		Kit.Stage();
		PlayerController priest = BattleSkillsScene.Unit(PlayerController.ClassType.Priest, Vector3.zero, 100);
		PassiveSkill_Detection detection = Kit.Add<PassiveSkill_Detection>(priest.gameObject, "detectionRadius", 20f);
		// Trap A is 8 units away and trap B about 7.8, both inside the radius of 20. Trap C at 60
		// is outside it.
		EnemyTrapController[] traps = { BattleSkillsScene.Trap("A", new Vector3(8f, 0f, 0f)), BattleSkillsScene.Trap("B", new Vector3(-6f, 0f, 5f)), BattleSkillsScene.Trap("C", new Vector3(60f, 0f, 0f)) };
		EngineHost.Frame();
		int[] revealed = new int[3];
		// Each DetectionMode call reveals at most one more trap in range, so the counts after each
		// call are 1, 2, 2. Trap C is never revealed.
		for (int call = 0; call < 3; call++)
		{
			detection.DetectionMode(priest);
			foreach (EnemyTrapController trap in traps) if (trap.IsActivated) revealed[call]++;
		}
		Assert.Equal(new[] { 1, 2, 2 }, revealed);
	}

	[Theory]
	[InlineData(20, true)]
	[InlineData(25, false)]
	[InlineData(0, false)]
	public void Slider_BlinksBelowAQuarterButNotAtZero(int _value, bool _blinks)
	{
		Kit.NewScene();
		Kit.Stage();
		SliderController bar = BattleSkillsScene.Bar(Kit.Object("Unit").transform);
		bar.canBlinkSlider = true;
		// The first update to 10 out of 100 already starts a blink. The cases that expect no blink
		// therefore also show that the blink is stopped and the background alpha is restored to 1.
		bar.UpdateSlider(10, 100);
		// 20 is below a quarter of 100 and blinks. 25 is exactly a quarter and does not. 0 does
		// not blink either.
		bar.UpdateSlider(_value, 100);
		Assert.Equal(_blinks, LeanTween.isTweening(bar.background.gameObject));
		if (!_blinks) Assert.Equal(1f, bar.background.color.a);
	}

	[Fact]
	public void LevelUpStar_LastFrameOfAKnownLevelOnly()
	{
		Kit.NewScene();
		Kit.Stage();
		LevelUpStarController star = BattleSkillsScene.BuildStar(null);
		// Level 9 has no last frame, so the sprite stays at id 0. Level 2 sets its last frame, id
		// 5.
		star.SetSpriteToLevelUpLastFrame(9);
		Assert.Equal(0, star.Animator.Sprite.spriteId);
		star.SetSpriteToLevelUpLastFrame(2);
		Assert.Equal(5, star.Animator.Sprite.spriteId);
	}

	[Theory]
	[InlineData(true, false)]
	[InlineData(false, true)]
	public void ExtraSprite_UnknownClipHidesOnlyWhenAskedToDisable(bool _disable, bool _playing)
	{
		Kit.NewScene();
		Kit.Stage();
		ExtraSpriteController glow = BattleSkillsScene.AnimatedExtra(Kit.Object("Unit").transform, ExtraSpriteController.Type.Heal_Effect);
		glow.Play("Heal", true);
		// A clip name the animator does not have is requested. With the disable flag the sprite
		// stops. Without it the looping "Heal" clip keeps playing.
		glow.Play("Sparkle", false, _disable);
		Assert.Equal(_playing, glow.IsPlaying());
	}

}
