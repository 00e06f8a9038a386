/*
 * Drives endless mode through its handler, HUD, defeat screen and wave-circle markers.
 * StartEndless builds and enables the handler and runs one half-second frame, and NextWave steps
 * half-second frames until WaveCount changes, so wave timing shows up in Time.time. Enemies are
 * killed by setting their health to zero and are checked by names such as "Goblin Scouts
 * ENDLESS-0_0". Markers builds the battle scene and the wave-circle asset, which give two reusable
 * markers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EndlessTests
{
	const string Scouts = "Goblin Scouts";
	const string Guard = "Troll Guard";

	/// <summary>The level with endless mode enabled, as the game does, and its first frame run.</summary>
	static EndlessModeHandler StartEndless(SceneInfoData.EndlessMode _mode = null)
	{
		EndlessModeHandler handler = EndlessScene.BuildEndless(_mode);
		// Enabling comes after building, and the first frame puts the first wave on the field
		// before any test looks at it.
		handler.enabled = true;
		EngineHost.Frame(0.5f);
		return handler;
	}

	static void NextWave(EndlessModeHandler _handler)
	{
		// The loop has no cap, so a handler that never advances hangs the test; each pass adds 0.5
		// s, which keeps wave times on half-second steps.
		int wave = _handler.WaveCount;
		while (_handler.WaveCount == wave) EngineHost.Frame(0.5f);
	}

	static void Kill(IEnumerable<EnemyController> _enemies)
	{
		foreach (EnemyController enemy in _enemies) enemy.enemyDetail.health = 0f;
	}

	static WaveLineController[] Markers()
	{
		EndlessScene.BuildBattle();
		EndlessScene.RegisterWaveCircle();
		WaveLineController.AddAsset();
		return UnityEngine.Object.FindObjectsOfType<WaveLineController>();
	}

	[Fact]
	public void EndlessWavesSpawnFromLevelDataWithLabelAndScore()
	{
		Kit.NewScene();
		EndlessModeHandler handler = StartEndless();
		UiEndlessMode hud = UiEndlessMode.Instance;
		List<EnemyController> scouts = EndlessScene.Spawned(Scouts);
		Assert.Equal("1st Wave", hud.waveCount.text);
		Assert.Equal("0", hud.uiScoreBoard.scoreLabel.text);
		Assert.Equal(2, scouts.Count);
		Assert.Equal(Scouts + " ENDLESS-0_0", scouts[0].name);
		Assert.Equal(new Vector3(20f, 0f, 2f), scouts[1].transform.position);
		Assert.Equal(EnemyController.State.Walk, scouts[0].CurrentState);

		Kill(scouts);
		// The score label follows TotalScore at once, going from 0 to 20 without waiting.
		handler.TotalScore += 20;
		Assert.Equal("20", hud.uiScoreBoard.scoreLabel.text);
		NextWave(handler);
		// The second wave lands at Time.time 10.5, ten seconds after the first frame, and its
		// label switches to the plural "Waves".
		Assert.Equal(10.5f, Time.time, 3);
		Assert.Equal("2nd Waves", hud.waveCount.text);
		Assert.NotEqual(0, EnemyController.GetEnabledEnemies().size);
	}

	[Fact]
	public void WaveCirclesMarkDelayedSpawnsAndShrink()
	{
		Kit.NewScene();
		Assert.Equal(2, Markers().Length);
		Vector3 position = SceneInfoController.GetEnemySpawn(Guard).position;
		WaveLineController marker = WaveLineController.Spawn(position);
		Assert.Equal(position, marker.transform.position);
		// A fresh marker draws 46 points and two decrements leave 43, while the single decrement
		// in a later test leaves 44.
		Assert.Equal(46, EndlessScene.DrawnPoints(marker));
		marker.DecrementCirclePoint();
		marker.DecrementCirclePoint();
		Assert.Equal(43, EndlessScene.DrawnPoints(marker));
		marker.HP = 1;
		Assert.True(marker.waveCircle.gameObject.activeSelf);
	}

	[Fact]
	public void DefeatScreenPopsAndShowsWavesSurvived()
	{
		Kit.NewScene();
		EndlessModeHandler handler = StartEndless();
		UiDefeatedController defeated = EndlessScene.BuildDefeatScreen();
		NextWave(handler);
		UiDefeatedController.Init();
		// After one NextWave the ribbon grows from scale 1 to 2 within one second, the frame,
		// portrait and scroll fade fully in, and the label counts two waves.
		Assert.Equal(1f, defeated.ribbon.transform.localScale.x, 3);
		EngineHost.Run(1f);
		Assert.Equal(2f, defeated.ribbon.transform.localScale.x, 3);
		Assert.Equal(1f, defeated.frame.alpha);
		Assert.Equal(1f, defeated.portrait.alpha);
		Assert.Equal(1f, defeated.scrolls.GetComponentInChildren<UISprite>().alpha);
		Assert.Equal(1f, defeated.scrolls.localScale.y, 3);
		Assert.Equal("Waves survived: 2", defeated.GetComponent<UiGameOverController>().loseModeLabel.text);
	}

	[Theory]
	[InlineData(1, "1st Wave")]
	[InlineData(2, "2nd Waves")]
	[InlineData(3, "3rd Waves")]
	[InlineData(4, "4th Waves")]
	[InlineData(111, "111th Waves")]
	public void WaveLabelTakesTheOrdinalSuffix(int _count, string _text)
	{
		Kit.NewScene();
		UiEndlessMode hud = EndlessScene.BuildHud();
		// The suffix follows the last digits: 1 takes "st" and the singular "Wave", 2 takes "nd",
		// 3 takes "rd", and 4 and 111 take "th".
		hud.UpdateWaveCount(_count);
		Assert.Equal(_text, hud.waveCount.text);
	}

	[Fact]
	public void WaveLabelStaysEmptyWhenTheLevelHidesIt()
	{
		Kit.NewScene();
		UiEndlessMode hud = EndlessScene.BuildHud(false);
		hud.UpdateWaveCount(3);
		Assert.Equal("", hud.waveCount.text);
	}

	[Fact]
	public void DisablingEndlessModeHidesBoardAndWaveLabel()
	{
		Kit.NewScene();
		EndlessModeHandler handler = StartEndless();
		UiEndlessMode hud = UiEndlessMode.Instance;
		EngineHost.Run(1f);
		// The score board sits at y -40 while endless mode runs and moves to 60 after the handler
		// is disabled, which also disables the HUD and its label.
		Assert.Equal(-40f, hud.uiScoreBoard.container.localPosition.y, 3);
		handler.enabled = false;
		EngineHost.Run(1f);
		Assert.False(hud.enabled);
		Assert.False(hud.waveCount.enabled);
		Assert.Equal(60f, hud.uiScoreBoard.container.localPosition.y, 3);
	}

	/// <summary>
	/// Intervals start at the maximum, repeat _cond times, drop by _decay down to the minimum and
	/// then return to the maximum. 10, 4, 2 and 2 give 10 10 8 8 6 6 4 4 and then 10 10; with 10,
	/// 5, 2 and 1 the step from 6 would reach 4, so it stops at 5 before it cycles.
	/// </summary>
	[Theory]
	[InlineData(10f, 4f, 2f, 2, "10 10 8 8 6 6 4 4 10 10")]
	[InlineData(10f, 5f, 2f, 1, "10 8 6 5 10")]
	public void WaveIntervalDecaysToTheMinimumThenCycles(float _max, float _min, float _decay, int _cond, string _intervals)
	{
		Kit.NewScene();
		EndlessModeHandler handler = StartEndless(EndlessScene.Mode(_max, _min, _decay, _cond));
		List<string> intervals = new List<string>();
		float last = Time.time;
		// The test waits for one wave per expected interval and rounds each interval to whole
		// seconds.
		for (int i = _intervals.Split(' ').Length; i > 0; i--)
		{
			NextWave(handler);
			intervals.Add(Mathf.RoundToInt(Time.time - last).ToString());
			last = Time.time;
		}
		Assert.Equal(_intervals, string.Join(" ", intervals));
	}

	[Fact]
	public void AfterAFullCycleEachWaveSpawnsOneMore()
	{
		Kit.NewScene();
		// The first wave and, once all are killed, the next one each put three enemies on the
		// field, and the later enemies are named ENDLESS-2_1 for either spawn.
		EndlessModeHandler handler = StartEndless(EndlessScene.Mode(2f, 1f, 1f, 1, Scouts, Guard));
		NextWave(handler);
		Assert.Equal(3, EnemyController.GetEnabledEnemies().size);
		Kill(EnemyController.GetEnabledEnemies().ToArray());
		NextWave(handler);
		Assert.Equal(3, EnemyController.GetEnabledEnemies().size);
		Assert.Equal(Scouts + " ENDLESS-2_1", EndlessScene.Spawned(Scouts)[0].name);
		Assert.Equal(Guard + " ENDLESS-2_1", EndlessScene.Spawned(Guard)[0].name);
	}

	[Fact]
	public void SpawnNameListedTwiceSpawnsTwice()
	{
		Kit.NewScene();
		EndlessModeHandler handler = StartEndless(EndlessScene.Mode(1f, 1f, 0f, 1, Scouts, Scouts));
		NextWave(handler);
		List<EnemyController> scouts = EndlessScene.Spawned(Scouts);
		Assert.Equal(4, scouts.Count);
		// A name listed twice is not merged: one wave brings four scouts, two of them sharing
		// ENDLESS-1_0.
		Assert.Equal(2, scouts.FindAll(_e => _e.name == Scouts + " ENDLESS-1_0").Count);
	}

	[Fact]
	public void PoolRunsOutUntilEveryEnemyOfTheSpawnFalls()
	{
		Kit.NewScene();
		EndlessModeHandler handler = StartEndless(EndlessScene.Mode(1f, 1f, 0f, 1, Scouts));
		List<EnemyController> first = EndlessScene.Spawned(Scouts);
		// A spawn is not reused while any of its enemies stand: the wave logs "No enemySpawn
		// available." and adds none. Killing one of two is not enough; once both fall, the next
		// wave spawns two fresh scouts.
		Assert.Contains("No enemySpawn available.", Printed.While(() => NextWave(handler)));
		Assert.Equal(2, EndlessScene.Spawned(Scouts).Count);

		Kill(first.GetRange(0, 1));
		Assert.Contains("No enemySpawn available.", Printed.While(() => NextWave(handler)));
		Assert.Single(EndlessScene.Spawned(Scouts));

		Kill(first);
		NextWave(handler);
		List<EnemyController> again = EndlessScene.Spawned(Scouts);
		Assert.Equal(2, again.Count);
		Assert.Equal(Scouts + " ENDLESS-3_0", again[0].name);
	}

	[Theory]
	[InlineData(Scouts + " ENDLESS-0_0", 4)]
	[InlineData(Scouts + " ENDLESS-1_0", 2)]
	public void RemoveFromSpawnedListFreesOnlyTheTaggedSpawn(string _name, int _scoutsAfterNextWave)
	{
		Kit.NewScene();
		EndlessModeHandler handler = StartEndless(EndlessScene.Mode(1f, 1f, 0f, 1, Scouts));
		// Removing the first wave's tag frees its spawn, so the next wave adds two scouts for four
		// in all; a tag that no wave used frees nothing and leaves two.
		handler.RemoveFromSpawnedList(_name);
		NextWave(handler);
		Assert.Equal(_scoutsAfterNextWave, EndlessScene.Spawned(Scouts).Count);
	}

	[Fact]
	public void ScoreTweenCarriesOnFromTheShownValue()
	{
		Kit.NewScene();
		EndlessModeHandler handler = StartEndless();
		UiEndlessMode hud = UiEndlessMode.Instance;
		handler.TotalScore = 50;
		Assert.Equal("50", hud.uiScoreBoard.scoreLabel.text);
		// The tween toward 100 is between 40 and 60 after half a second. A new tween toward 200
		// carries on from the shown value instead of jumping, and it reaches 200 within two
		// seconds.
		hud.UpdateScoreWithTween(100);
		EngineHost.Run(0.5f, 0.05f);
		int shown = int.Parse(hud.uiScoreBoard.scoreLabel.text);
		Assert.InRange(shown, 40, 60);
		hud.UpdateScoreWithTween(200);
		EngineHost.Frame(0.05f);
		Assert.InRange(int.Parse(hud.uiScoreBoard.scoreLabel.text), shown, shown + 10);
		EngineHost.Run(2f);
		Assert.Equal("200", hud.uiScoreBoard.scoreLabel.text);
	}

	[Fact]
	public void MarkersAreHandedOutWhileFreeAndReusedOnceClosed()
	{
		Kit.NewScene();
		Markers();
		WaveLineController first = WaveLineController.Spawn(Vector3.zero);
		Assert.NotNull(WaveLineController.Spawn(Vector3.zero));
		Assert.Null(WaveLineController.Spawn(Vector3.zero));
		// Setting HP to 1 and disabling the marker closes it, with no points drawn and its circle
		// hidden. With only two markers, the next Spawn hands back this same marker, drawn again
		// at 46 points at the new position.
		first.HP = 1;
		first.enabled = false;
		Assert.Equal(0, EndlessScene.DrawnPoints(first));
		Assert.False(first.waveCircle.gameObject.activeSelf);
		Vector3 position = new Vector3(5f, 0f, 5f);
		Assert.Same(first, WaveLineController.Spawn(position));
		Assert.Equal(46, EndlessScene.DrawnPoints(first));
		Assert.Equal(position, first.transform.position);
	}

	[Theory]
	[InlineData(1, 1, true, true)]
	[InlineData(3, 2, false, false)]
	public void MarkerHpShowsTheCircleBelowTwo(int _hp, int _expectedHp, bool _shown, bool _tapSound)
	{
		Kit.NewScene();
		Markers();
		WaveLineController marker = WaveLineController.Spawn(Vector3.zero);
		// Setting HP to 1 shows the circle at full alpha after half a second and prints SFX_Tap_0;
		// setting 3 reads back as 2, with the circle hidden and no sound.
		string log = Printed.While(() => marker.HP = _hp);
		EngineHost.Run(0.5f);
		Assert.Equal(_expectedHp, marker.HP);
		Assert.Equal(_shown, marker.waveCircle.gameObject.activeSelf);
		Assert.Equal(_tapSound, log.Contains("SFX_Tap_0"));
		if (_shown) Assert.Equal(1f, marker.waveCircle.color.a, 3);
	}

	[Fact]
	public void CircleCountdownStopsAtItsFirstPoint()
	{
		Kit.NewScene();
		Markers();
		WaveLineController marker = WaveLineController.Spawn(Vector3.zero);
		marker.DecrementCirclePoint();
		Assert.Equal(44, EndlessScene.DrawnPoints(marker));
		// Fifty more decrements stop at one drawn point.
		for (int i = 0; i < 50; i++) marker.DecrementCirclePoint();
		Assert.Equal(1, EndlessScene.DrawnPoints(marker));
	}

	[Fact]
	public void ClosingBeforeTheScrollsPopKeepsThemHidden()
	{
		Kit.NewScene();
		UiDefeatedController defeated = EndlessScene.BuildDefeatScreen();
		UiDefeatedController.Init();
		EngineHost.Frame();
		// Closing one frame after Init keeps the scroll sprite at alpha 0 and the label empty, and
		// it leaves the ribbon stopped between scale 1 and 2.
		UiDefeatedController.Close();
		EngineHost.Run(1f);
		Assert.Equal(0f, defeated.scrolls.GetComponentInChildren<UISprite>().alpha);
		Assert.Equal("", defeated.GetComponent<UiGameOverController>().loseModeLabel.text);
		Assert.InRange(defeated.ribbon.transform.localScale.x, 1.01f, 1.99f);
	}

}
