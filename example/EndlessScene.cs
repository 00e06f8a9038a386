/*
 * Runs level 1 twice, each in a new scene. RunWaveCircles spawns every EnemySpawn once and gives
 * each delayed spawn a WaveLineController marker. It then calls DecrementCirclePoint on the open
 * markers once per simulated second and closes a marker once an enabled enemy bears its spawn's
 * name. RunEndless builds the battle, the HUD and a disabled EndlessModeHandler, enables the
 * handler and logs each wave change until WaveCount reaches 9, felling the live enemies at waves 4
 * and 7. It then opens and closes the defeat screen. Prefabs are registered under asset paths
 * before the code that loads them runs.
 */
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

/// <summary>
/// Level 1 from its scene data: the wave circles of a plain battle's delayed spawns, then the level
/// in endless mode (waves, score board, wave label) ending on the defeat screen.
/// </summary>
public static class EndlessScene
{
	public static void Run()
	{
		RunWaveCircles();
		RunEndless();
	}

	/// <summary>An enemy prefab under Enemies/&lt;class&gt;, as PathPointController loads it.</summary>
	public static GameObject EnemyPrefab(EnemyController.ClassType _classType, float _health)
	{
		// Registered under "Enemies/" plus the class name. It sits on the Enemy layer with a 2x2x2
		// box collider and a Main Sprite child holding Idle and Walk, and its EnemyController is
		// given the class, that animator and _health.
		GameObject go = EngineHost.NewPrefab(_classType.ToString());
		go.layer = LayerMask.NameToLayer("Enemy");
		Kit.Add<BoxCollider>(go).size = new Vector3(2f, 2f, 2f);
		tk2dSpriteAnimator animator = Kit.AnimatedChild(go.transform, "Main Sprite", Kit.Clip("Idle", 4, 8f, -1, true), Kit.Clip("Walk", 4, 8f, -1, true));
		Kit.Add<EnemyController>(go, "classType", _classType, "animator", animator, "enemyDetail", new EnemyController.EnemyDetail { health = _health });
		EngineHost.RegisterAsset("Enemies/" + _classType, go);
		return go;
	}

	/// <summary>The stage, the level's enemy prefabs and the path points that spawn them.</summary>
	public static PathPointController BuildBattle()
	{
		Kit.Stage();
		// The Goblin and Troll prefabs are registered before the path points exist, so
		// RunWaveCircles can spawn from them afterwards.
		EnemyPrefab(EnemyController.ClassType.Goblin, 60f);
		EnemyPrefab(EnemyController.ClassType.Troll, 150f);
		return Kit.Add<PathPointController>(Kit.Object("Path Points"));
	}

	/// <summary>The endless HUD: the score board sliding between hideY and showY, and the wave label.</summary>
	public static UiEndlessMode BuildHud(bool _showWaveCount = true)
	{
		GameObject hud = Kit.Object("Ui Endless Mode");
		GameObject board = Kit.Object("Score Board", hud.transform);
		Transform container = Kit.Object("Container", board.transform).transform;
		UILabel score = Kit.Add<UILabel>(Kit.Object("Score", container));
		// showY -40 and hideY 60 are the container's y when shown and hidden; RunEndless logs that
		// y as the board moves.
		UIScoreBoard scoreBoard = Kit.Add<UIScoreBoard>(board, "container", container, "scoreLabel", score, "showY", -40f, "hideY", 60f);
		UILabel wave = Kit.Add<UILabel>(Kit.Object("Wave Count", hud.transform));
		return Kit.Add<UiEndlessMode>(hud, "uiScoreBoard", scoreBoard, "waveCount", wave, "showWaveCount", _showWaveCount);
	}

	/// <summary>
	/// A level with endless mode: battle, HUD and the handler, which stays disabled until the game
	/// enables it. _mode, when given, stands for another level's endless settings.
	/// </summary>
	public static EndlessModeHandler BuildEndless(SceneInfoData.EndlessMode _mode = null)
	{
		BuildBattle();
		BuildHud();
		// tryGetEndless is true only when _mode is given; RunEndless passes none.
		return Kit.Add<EndlessModeHandler>(Kit.Object("Endless Mode"), "_endless", _mode, "tryGetEndless", _mode != null);
	}

	/// <summary>Endless settings whose one wave adds these spawns (no wave when none is given).</summary>
	public static SceneInfoData.EndlessMode Mode(float _max, float _min, float _decay, int _cond, params string[] _spawns)
	{
		// Builds one Wave holding every given spawn name, or an empty array, never null, when none
		// is given.
		SceneInfoData.EndlessMode.Wave[] waves = _spawns.Length > 0 ? new[] { new SceneInfoData.EndlessMode.Wave { spawns = _spawns } } : new SceneInfoData.EndlessMode.Wave[0];
		return new SceneInfoData.EndlessMode { intervalMax = _max, intervalMin = _min, intervalDecay = _decay, intervalDecayCond = _cond, waves = waves };
	}

	/// <summary>The "Misc/Wave Circle" asset: the marker, its circle sprite and its line materials.</summary>
	public static void RegisterWaveCircle()
	{
		GameObject go = EngineHost.NewPrefab("Wave Circle");
		tk2dSprite circle = Kit.Add<tk2dSprite>(Kit.Object("Circle", go.transform));
		Kit.Add<WaveLineController>(go, "waveCircle", circle, "material", new Material { name = "Wave Line" },
			"materialHD", new Material { name = "Wave Line HD" }, "material_bottom", new Material { name = "Wave Line Bottom" });
		EngineHost.RegisterAsset("Misc/Wave Circle", go);
	}

	/// <summary>The defeat screen: ribbon, portrait, frame and the scrolls holding the game-over label.</summary>
	public static UiDefeatedController BuildDefeatScreen()
	{
		GameObject screen = Kit.Object("Defeated");
		UISprite ribbon = Kit.Add<UISprite>(Kit.Object("Ribbon", screen.transform), "spriteName", "ribbon");
		UISprite portrait = Kit.Add<UISprite>(Kit.Object("Portrait", screen.transform), "spriteName", "portrait");
		UISprite frame = Kit.Add<UISprite>(Kit.Object("Frame", screen.transform), "spriteName", "frame");
		// The ribbon starts at twice its size; RunEndless logs its x scale 0.1 s into the defeat
		// screen.
		ribbon.transform.localScale = new Vector3(2f, 2f, 1f);
		Transform scrolls = Kit.Object("Scrolls", screen.transform).transform;
		Kit.Add<UISprite>(Kit.Object("Scroll Left", scrolls), "spriteName", "scroll");
		Kit.Add<UISprite>(Kit.Object("Scroll Right", scrolls), "spriteName", "scroll");
		UILabel label = Kit.Add<UILabel>(Kit.Object("Lose Mode", scrolls));
		// UiGameOverController sits on the screen object itself, where PrintDefeat and RunEndless
		// look it up with GetComponent.
		Kit.Add<UiGameOverController>(screen, "loseModeLabel", label);
		return Kit.Add<UiDefeatedController>(screen, "ribbon", ribbon, "portrait", portrait, "frame", frame, "scrolls", scrolls);
	}

	/// <summary>Live enemies of the copies of that spawn made by endless waves.</summary>
	public static List<EnemyController> Spawned(string _spawnName)
	{
		List<EnemyController> found = new List<EnemyController>();
		BetterList<EnemyController> enemies = EnemyController.GetEnabledEnemies();
		for (int i = 0; i < enemies.size; i++)
		{
			// Only names that start with the spawn's name followed by EndlessModeHandler.sepTag
			// count. The list is a snapshot of the enemies enabled at the call.
			if (enemies[i].name.StartsWith(_spawnName + EndlessModeHandler.sepTag)) found.Add(enemies[i]);
		}
		return found;
	}

	/// <summary>The drawn points of a marker's top line.</summary>
	public static int DrawnPoints(WaveLineController _marker)
	{
		VectorLine line = (VectorLine)Kit.Get(_marker, "line");
		// Returns 0 when the marker has no line.
		return line == null ? 0 : line.drawnPoints.Length;
	}

	/// <summary>A plain battle: each delayed spawn gets a wave circle that shrinks until its enemies arrive.</summary>
	static void RunWaveCircles()
	{
		Kit.NewScene();
		Kit.Log("== Wave circles: Level 1, delayed spawns ==");
		BuildBattle();
		RegisterWaveCircle();
		WaveLineController.AddAsset();
		// The count logged is how many active WaveLineController objects exist after AddAsset.
		Kit.Log("wave circle assets placed: " + Object.FindObjectsOfType<WaveLineController>().Length);

		Dictionary<string, WaveLineController> markers = new Dictionary<string, WaveLineController>();
		foreach (EnemySpawn spawn in SceneInfoController.EnemySpawns)
		{
			PathPointController.SpawnEnemyOne(spawn, false);
			// Every spawn is spawned once, but only those with a positive activeDelayTime get a
			// circle. Markers are keyed by spawn name, so a repeated name keeps the last one.
			if (spawn.activeDelayTime <= 0f) continue;
			WaveLineController marker = WaveLineController.Spawn(spawn.position);
			markers[spawn.name] = marker;
			Kit.Log(spawn.name + " (in " + spawn.activeDelayTime + " s): circle at " + marker.transform.position + ", " + marker.LineSegment + " points, " + DrawnPoints(marker) + " drawn");
		}
		// A null answer from Spawn is logged as no free circle.
		Kit.Log("one more circle asked for: " + (WaveLineController.Spawn(Vector3.zero) == null ? "none free" : "given"));
		Kit.Log("enemies at once: " + EnemyController.GetEnabledEnemies().size);

		// Throws KeyNotFoundException unless a delayed spawn is named Troll Guard.
		WaveLineController troll = markers["Troll Guard"];
		// HP is set to 1 and 0.5 s of frames run; HP 3 is then read back at once, so the circle
		// sprite is logged in both states.
		troll.HP = 1;
		EngineHost.Run(0.5f);
		Kit.Log("Troll Guard circle hit: HP " + troll.HP + ", circle sprite shown " + troll.waveCircle.gameObject.activeSelf + ", alpha " + troll.waveCircle.color.a.ToString("F2"));
		troll.HP = 3;
		Kit.Log("HP set to 3: HP " + troll.HP + ", circle sprite shown " + troll.waveCircle.gameObject.activeSelf);

		for (int second = 1; second <= 10; second++)
		{
			EngineHost.Run(1f);
			foreach (KeyValuePair<string, WaveLineController> pair in markers)
			{
				// Closed markers are skipped. Each open one gets one DecrementCirclePoint call per
				// simulated second and is disabled in the first second an enabled enemy named
				// exactly like its spawn exists.
				if (!pair.Value.enabled) continue;
				pair.Value.DecrementCirclePoint();
				int arrived = 0;
				BetterList<EnemyController> enemies = EnemyController.GetEnabledEnemies();
				for (int i = 0; i < enemies.size; i++) if (enemies[i].name == pair.Key) arrived++;
				if (arrived == 0) continue;
				pair.Value.enabled = false;
				Kit.Log("t=" + Time.time.ToString("F1") + " " + pair.Key + " arrived (enemies: " + arrived + "): circle closed, line " + (Kit.Get(pair.Value, "line") == null ? "destroyed" : "kept"));
			}
			string state = "t=" + Time.time.ToString("F1");
			foreach (KeyValuePair<string, WaveLineController> pair in markers)
			{
				state += "  " + pair.Key + ": " + (pair.Value.enabled ? DrawnPoints(pair.Value) + " drawn" : "closed");
			}
			Kit.Log(state);
		}
		// Compared by reference with the closed Troll Guard marker to show whether a closed circle
		// is handed out again.
		WaveLineController again = WaveLineController.Spawn(new Vector3(5f, 0f, 5f));
		Kit.Log("circle asked for again: " + (again == markers["Troll Guard"] ? "the closed Troll Guard circle" : again == null ? "none" : "another") + ", " + DrawnPoints(again) + " drawn");
	}

	/// <summary>Endless mode: waves every interval, kills free their spawns, the score, then defeat.</summary>
	static void RunEndless()
	{
		Kit.NewScene();
		Kit.Log("== Endless mode: Level 1 ==");
		EndlessModeHandler handler = BuildEndless();
		UiEndlessMode hud = UiEndlessMode.Instance;
		Transform container = hud.uiScoreBoard.container;
		UiDefeatedController defeated = BuildDefeatScreen();
		Kit.Log("score board y " + container.localPosition.y + ", handler enabled " + handler.enabled);

		handler.enabled = true;
		Kit.Log("endless mode on: score '" + hud.uiScoreBoard.scoreLabel.text + "'");
		// -1 matches no WaveCount, so the first frame always logs.
		int wave = -1;
		float last = 0f;
		while (handler.WaveCount < 9)
		{
			EngineHost.Frame();
			// Logs only on frames where WaveCount changed; the loop ends once WaveCount reaches 9.
			if (handler.WaveCount == wave) continue;
			wave = handler.WaveCount;
			string spawned = "", fresh = "";
			foreach (EnemySpawn spawn in SceneInfoController.EnemySpawns)
			{
				List<EnemyController> enemies = Spawned(spawn.name);
				if (enemies.Count > 0) spawned += " " + spawn.name + " x" + enemies.Count;
				// For wave 3 the copies must contain sepTag followed by "3_", which a wave-13 copy
				// does not, since the tag sits right before the number.
				int count = enemies.FindAll(_e => _e.name.Contains(EndlessModeHandler.sepTag + wave + "_")).Count;
				if (count > 0) fresh += " [" + spawn.name + EndlessModeHandler.sepTag + wave + "_*] x" + count;
			}
			Kit.Log("t=" + Time.time.ToString("F1") + " (+" + (Time.time - last).ToString("F1") + ") wave label '" + hud.waveCount.text + "', new:" + (fresh == "" ? " none" : fresh) + "; live:" + spawned);
			last = Time.time;
			if (wave == 0) Kit.Log("score board y " + container.localPosition.y.ToString("F1") + " (sliding in)");
			// Every live enemy falls at waves 4 and 7.
			if (wave == 4 || wave == 7) Strike(handler);
		}

		Kit.Log("the summoner falls");
		// GameController is disabled before the defeat screen opens and the score tween starts.
		Object.FindObjectOfType<GameController>().enabled = false;
		UiDefeatedController.Init();
		hud.UpdateScoreWithTween(handler.TotalScore);
		EngineHost.Run(0.1f);
		Kit.Log("defeat pop at 0.1 s: ribbon scale " + defeated.ribbon.transform.localScale.x.ToString("F2") + ", scrolls alpha " + ScrollAlpha(defeated) + ", score '" + hud.uiScoreBoard.scoreLabel.text + "'");
		EngineHost.Run(0.7f);
		// 0.1 + 0.7 s puts this print 0.8 s after Init, the same point as the final print.
		PrintDefeat(defeated);
		EngineHost.Run(1f);
		Kit.Log("score counted up to '" + hud.uiScoreBoard.scoreLabel.text + "'");
		UiDefeatedController.Close();

		// With the handler off, the board y and the wave label are logged after 1 s.
		handler.enabled = false;
		EngineHost.Run(1f);
		Kit.Log("endless mode off: score board y " + container.localPosition.y.ToString("F1") + ", wave label shown " + hud.waveCount.enabled);
		UiDefeatedController.Init();
		EngineHost.Run(0.2f);
		// Close runs twice at 0.2 s into the screen, so the alpha and label are logged after a
		// repeated close.
		UiDefeatedController.Close();
		UiDefeatedController.Close();
		EngineHost.Run(1f);
		Kit.Log("defeat closed at 0.2 s, then closed again: scrolls alpha " + ScrollAlpha(defeated) + ", label '" + defeated.GetComponent<UiGameOverController>().loseModeLabel.text + "'");
		UiDefeatedController.Init();
		EngineHost.Run(0.8f);
		PrintDefeat(defeated);
	}

	/// <summary>The battle's units fell every live enemy: 10 points each.</summary>
	static void Strike(EndlessModeHandler _handler)
	{
		// size is read before health is zeroed, so the score counts every enemy live at the call:
		// 5 enemies add 50 points.
		BetterList<EnemyController> enemies = EnemyController.GetEnabledEnemies();
		int count = enemies.size;
		for (int i = 0; i < count; i++) enemies[i].enemyDetail.health = 0f;
		_handler.TotalScore += 10 * count;
		Kit.Log("  " + count + " enemies fall: score '" + UiEndlessMode.Instance.uiScoreBoard.scoreLabel.text + "'");
	}

	static float ScrollAlpha(UiDefeatedController _defeated)
	{
		// Takes the first UISprite under Scrolls, which holds no sprite itself, so this is Scroll
		// Left, the one built first.
		return _defeated.scrolls.GetComponentInChildren<UISprite>().alpha;
	}

	static void PrintDefeat(UiDefeatedController _defeated)
	{
		Kit.Log("defeat screen: ribbon " + _defeated.ribbon.alpha + " " + _defeated.ribbon.transform.localScale + ", frame " + _defeated.frame.alpha + " " + _defeated.frame.transform.localScale
			+ ", portrait " + _defeated.portrait.alpha + ", scrolls " + ScrollAlpha(_defeated) + " y-scale " + _defeated.scrolls.localScale.y.ToString("F2")
			+ ", label '" + _defeated.GetComponent<UiGameOverController>().loseModeLabel.text + "'");
	}
}
