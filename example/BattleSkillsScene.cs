/*
 * Builds small battle scenes one after another and logs what the skill, marker, bar and data
 * components do in them. Run calls six scenarios in a fixed order. All but RunData begin with
 * Kit.NewScene and Kit.Stage, and RunData only resets the scene. The Builders region assembles
 * objects, sprites, clips and serialized fields through Kit and EngineHost. The scenarios then
 * advance time with EngineHost.Frame or EngineHost.Run and print health, clips, alpha and flags at
 * chosen steps. Heal, fume and the end point are driven through static calls on their classes, so
 * each scenario builds the instance before making those calls.
 */
using System.Reflection;
using UnityEngine;
using FoeType = EnemyController.ClassType;
using UnitType = PlayerController.ClassType;

/// <summary>
/// The battle's second part: heal and fume, mobile attackers, detection, markers, bars and data.
/// </summary>
public static class BattleSkillsScene
{
	/// <summary>
	/// Each scenario opens with Kit.NewScene, so none depends on objects built by the one before
	/// it.
	/// </summary>
	public static void Run()
	{
		Kit.Log("== Battle skills ==");
		RunHeal();
		RunFume();
		RunMobileAttack();
		RunDetection();
		RunMarkersAndBars();
		RunData();
	}

	#region Builders
	/// <summary>The summoner with its heal and fume skills.</summary>
	public static SummonerController BuildSummoner(Vector3 _position)
	{
		// There are two skills: heal with effect 10, effectRadius 10 and stayActiveTime 3, and
		// fume with 30, 8 and 2. RunHeal and RunFume place their units and choose their time steps
		// against these radii and times.
		return Kit.Summoner(_position,
			new Skill { type = Skill.Type.Heal, effect = 10f, effectRadius = 10f, stayActiveTime = 3f },
			new Skill { type = Skill.Type.Fume, effect = 30f, effectRadius = 8f, stayActiveTime = 2f });
	}

	/// <summary>A follower with a health bar, brought down to _health.</summary>
	public static PlayerController Unit(UnitType _classType, Vector3 _position, int _health, int _maxHealth = 100)
	{
		// The follower is created at full _maxHealth, and its bar is attached before any damage is
		// applied.
		PlayerController unit = Kit.Follower(_classType, _position, _maxHealth);
		Bar(unit.transform);
		// Lowers health by the gap to the wanted value. For example, _health 30 of 100 gives
		// IncrementHealth(-70), _health 50 of 200 gives -150, and _health 0 passes -_maxHealth.
		unit.IncrementHealth(_health - _maxHealth);
		return unit;
	}

	/// <summary>A slider with its background, foreground and _lights list sprites, under _parent.</summary>
	public static SliderController Bar(Transform _parent, int _lights = 0)
	{
		// The bar object sits at local (0, 0, 6), six along z from its parent, because At puts its
		// second argument on z.
		GameObject go = Kit.Object("Health Bar", _parent, At(0f, 6f));
		tk2dSprite[] lights = new tk2dSprite[_lights];
		// With _lights 0 the loop does nothing, the array is empty and the type below falls to
		// Bar. Any positive count gives SpriteList with that many child sprites named Light 0,
		// Light 1 and so on.
		for (int i = 0; i < _lights; i++) lights[i] = Kit.Add<tk2dSprite>(Kit.Object("Light " + i, go.transform));
		// The string and value pairs name SliderController's fields. RunMarkersAndBars reads
		// background, foreground and valueListSprite back from the returned slider.
		return Kit.Add<SliderController>(go,
			"sliderType", _lights > 0 ? SliderController.SliderType.SpriteList : SliderController.SliderType.Bar,
			"background", Kit.Add<tk2dSprite>(Kit.Object("Background", go.transform)),
			"foreground", Kit.Add<tk2dSprite>(Kit.Object("Foreground", go.transform)),
			"valueListSprite", lights);
	}

	/// <summary>The heal prefab under Skill/Heal, placed by HealController.AddAsset; the upgrades bought, as the save holds them.</summary>
	public static HealController BuildHeal(params UpgradeFacilityManager.UpgradeItem[] _upgrades)
	{
		// The purchases go into the save slot before the facility manager and the heal are
		// created, so they are already in place when those components come into being.
		SaveDataController.Instance.Slot.activatedUpgrades = _upgrades;
		Kit.Add<UpgradeFacilityManager>(Kit.Object("Upgrade Facility"));
		// The prefab is assembled first and registered under Skill/Heal only once HealController
		// is on it, so AddAsset gets a complete asset at that path.
		GameObject prefab = EngineHost.NewPrefab("Heal");
		// The three clips are aim, summon and summon loop. RunHeal looks this child up by the name
		// Heal Effect and prints its current clip.
		tk2dSpriteAnimator effect = Kit.AnimatedChild(prefab.transform, "Heal Effect",
			Kit.Clip("Heal Aim", 4, 8f, -1, true), Kit.Clip("Heal Summon", 6, 12f), Kit.Clip("Heal Summon Loop", 10, 10f));
		Transform bursts = Kit.Object("Heal Affected", prefab.transform).transform;
		Transform loops = Kit.Object("Heal Affected Loop", prefab.transform).transform;
		// Makes six burst children and six loop children, the same count as the units RunHeal puts
		// on the field (five followers and the summoner).
		for (int i = 0; i < 6; i++)
		{
			Kit.AnimatedChild(bursts, "Burst " + i, Kit.Clip("Heal Affected", 6, 12f));
			Kit.AnimatedChild(loops, "Loop " + i, Kit.Clip("Heal Affected Loop", 8, 8f, -1, true));
		}
		Kit.Add<HealController>(prefab, "_healEffectAnim", effect, "healAffectedParent", bursts, "healAffectedLoopParent", loops);
		EngineHost.RegisterAsset("Skill/Heal", prefab);
		HealController.AddAsset();
		// The controller is looked up in the scene after AddAsset rather than read off the prefab.
		// FindObjectOfType only returns an active object.
		return Object.FindObjectOfType<HealController>();
	}

	/// <summary>The fume, the Terrain ground and a rock (Default layer), the GUI camera and a 2DGUI button.</summary>
	public static FumeController BuildFume()
	{
		// The Terrain ground is a 100 by 2 by 60 box centred at y -1. Its top face therefore lies
		// at y 0 and covers x from -50 to 50 and z from -30 to 30.
		GameObject ground = Kit.Object("Ground", null, new Vector3(0f, -1f, 0f));
		ground.tag = "Terrain";
		Kit.Add<BoxCollider>(ground).size = new Vector3(100f, 2f, 60f);

		// The GUI camera is placed at (1000, 200, 0), far from the battle ground, and handed to
		// UiGameController together with the UI layer mask.
		Camera uiCamera = Kit.MainCamera("Untagged");
		uiCamera.transform.position = new Vector3(1000f, 200f, 0f);
		Kit.Add<UiGameController>(Kit.Object("UI Root"), "uiCamera", uiCamera, "mask2dGUI", Kit.Layer("UI"));
		// The button stands 40 along x and 25 along z from the UI camera. These are the same
		// offsets as the first ground point that RunFume points at.
		GameObject button = Kit.Object("Skill Button", null, new Vector3(1040f, 80f, 25f));
		button.tag = "2DGUI";
		button.layer = LayerMask.NameToLayer("UI");
		// A 10 by 2 by 10 box, so the button's collider covers x 1035 to 1045 and z 20 to 30.
		Kit.Add<BoxCollider>(button).size = new Vector3(10f, 2f, 10f);
		// The rock spans x 59 to 65 with its top at y 2, beyond the ground's edge at x 50. A point
		// at x 62 therefore lies over the rock and off the terrain.
		Kit.Add<BoxCollider>(Kit.Object("Rock", null, new Vector3(62f, 1f, 0f))).size = new Vector3(6f, 2f, 6f);

		GameObject go = Kit.Object("Fume");
		tk2dSpriteAnimator sprite = Kit.AnimatedChild(go.transform, "Main Sprite",
			Kit.Clip("Fume Aim", 4, 8f, -1, true), Kit.Clip("Fume Summon", 6, 12f), Kit.Clip("Fume Loop", 4, 8f, -1, true));
		// The main sprite starts inactive. RunFume reports its activeSelf as whether the aim is
		// shown.
		sprite.gameObject.SetActive(false);
		// The aim ray mask holds only the Default layer, while the button sits on UI.
		return Kit.Add<FumeController>(go, "aim_ray_layerMask", Kit.Layer("Default"));
	}

	/// <summary>The pointer over that ground point.</summary>
	public static void Point(Vector3 _ground)
	{
		// Turns a ground point into a pixel position for the battle camera. It uses neither the
		// camera's position nor its rotation, so the mapping matches an orthographic view centred
		// on the world origin with screen up along world z.
		Camera cam = Camera.main;
		float half = cam.orthographicSize;
		// Each axis maps -extent..extent to 0..pixels. For example, with orthographicSize 10,
		// aspect 1.6 and a 1600 by 1000 screen, ground (8, 5) gives x (8 / 16 + 1) * 0.5 * 1600 =
		// 1200 and y (5 / 10 + 1) * 0.5 * 1000 = 750.
		EngineHost.SetMouse(new Vector3((_ground.x / (half * cam.aspect) + 1f) * 0.5f * cam.pixelWidth, (_ground.z / half + 1f) * 0.5f * cam.pixelHeight, 0f));
	}

	/// <summary>Makes the unit a mobile attacker walking with the summoner, its slot where it stands.</summary>
	public static void Mobile(PlayerController _unit)
	{
		// The unit gets a MobileAttackController, then its own slot object at its current
		// position. Its summon slot therefore starts where it stands, before the state switches to
		// walking with the summoner.
		Kit.Add<MobileAttackController>(_unit.gameObject);
		_unit.AssignedSummonSlot = Kit.Object(_unit.name + " Slot", null, _unit.transform.position).transform;
		_unit.CurrentState = PlayerController.State.WalkWithSummoner;
	}

	/// <summary>An unactivated trap enemy, hidden from mobile attackers unless asked not to be.</summary>
	public static EnemyTrapController Trap(string _name, Vector3 _position, bool _hidden = true)
	{
		// Traps sit on the Enemy layer with a 2 by 2 by 2 box collider.
		GameObject go = Kit.Object(_name, null, _position);
		go.layer = LayerMask.NameToLayer("Enemy");
		Kit.Add<BoxCollider>(go).size = new Vector3(2f, 2f, 2f);
		// Each trap is a Goblin of the Trap combat type with 30 health, an idle animator and an
		// ailment animator holding a Blind clip. RunDetection prints each trap's IsActivated.
		return Kit.Add<EnemyTrapController>(go, "classType", FoeType.Goblin, "combatType", CombatType.Trap, "hideFromMobileAttacker", _hidden,
			"animator", Kit.AnimatedChild(go.transform, "Main Sprite", Kit.Clip("Idle", 4, 8f, -1, true)),
			"ailmentAnimator", Kit.AnimatedChild(go.transform, "Ailment", Kit.Clip("Blind", 4, 8f, -1, true)),
			"enemyDetail", new EnemyController.EnemyDetail { health = 30f });
	}

	/// <summary>
	/// An ordinary goblin given invisibility with detectedTime 3. RunDetection runs 3.1 s after
	/// detecting, so its log falls just past that time.
	/// </summary>
	public static PassiveSkill_Invisibility Invisible(Vector3 _position)
	{
		return Kit.Add<PassiveSkill_Invisibility>(Kit.Enemy(FoeType.Goblin, _position).gameObject, "detectedTime", 3f);
	}

	public static TrollTrapController Plant(string _name, Vector3 _position)
	{
		GameObject go = Kit.Object(_name, null, _position);
		// The plant's sprite is a child object. RunDetection prints that child's activeSelf after
		// each detection call.
		return Kit.Add<TrollTrapController>(go, "sprite", Kit.Add<tk2dSprite>(Kit.Object("Sprite", go.transform)));
	}

	/// <summary>The end point marker: a circle and a bouncing target.</summary>
	public static EndPointController BuildEndPoint()
	{
		GameObject go = Kit.Object("End Point");
		// RunMarkersAndBars finds the Circle and Target children by these names, so a renamed
		// child would come back null there.
		Kit.AnimatedChild(go.transform, "Circle", Kit.Clip("End Circle", 8, 8f, -1, true));
		Kit.AnimatedChild(go.transform, "Target", Kit.Clip("End Target", 8, 8f, -1, true));
		return Kit.Add<EndPointController>(go);
	}

	/// <summary>The info bar with its level label and a three-particle level-up effect.</summary>
	public static UiInfoBarController BuildInfoBar()
	{
		GameObject go = Kit.Object("Info Bar");
		// Three empty particle children go under Level Up Particle. RunMarkersAndBars checks
		// whether particle 0 is active after the star plays.
		GameObject effect = Kit.Object("Level Up Particle", go.transform);
		Transform[] particles = new Transform[3];
		for (int i = 0; i < 3; i++) particles[i] = Kit.Object("Particle " + i, effect.transform).transform;
		return Kit.Add<UiInfoBarController>(go, "levelLabel", Kit.Add<UILabel>(Kit.Object("Level", go.transform)),
			"levelUpParticle", Kit.Add<ParticleHandler>(effect, "particles", particles));
	}

	/// <summary>The star over a unit, with the clips "Level Up Star 1" to "3".</summary>
	public static LevelUpStarController BuildStar(Transform _parent)
	{
		GameObject go = Kit.Object("Level Up Star", _parent);
		// Only levels 1 to 3 have a clip, so level 9 in RunMarkersAndBars asks for a star with no
		// clip of its own.
		Kit.AnimatedChild(go.transform, "Star", Kit.Clip("Level Up Star 1", 4, 8f), Kit.Clip("Level Up Star 2", 6, 12f), Kit.Clip("Level Up Star 3", 8, 8f));
		return Kit.Add<LevelUpStarController>(go);
	}

	/// <summary>An animated extra sprite with the clips "Hit" and "Heal".</summary>
	public static ExtraSpriteController AnimatedExtra(Transform _parent, ExtraSpriteController.Type _type)
	{
		// The object is named after _type and placed at local (0, 0, 2).
		GameObject go = Kit.Object(_type.ToString(), _parent, At(0f, 2f));
		Kit.Add<tk2dAnimatedSprite>(go);
		// Only Hit and Heal exist, so any other name, such as Sparkle in RunMarkersAndBars,
		// matches no clip.
		Kit.Animator(go, Kit.Clip("Hit", 6, 12f), Kit.Clip("Heal", 4, 8f));
		return Kit.Add<ExtraSpriteController>(go, "spriteType", ExtraSpriteController.SpriteType.Animated, "type", _type);
	}

	/// <summary>Level-ups: two at level 2 with the old flag only, one typed at level 3.</summary>
	public static UpgradeController BuildUpgrades()
	{
		// Tough and Sharp leave valueType at its default, and only Tough sets isMultiplier. Reach
		// sets valueType to Add. RunData prints valueType for each after running the Update Data
		// menu item.
		return Kit.Add<UpgradeController>(Kit.Object("Knight Upgrades"), "levelUps", new[]
		{
			Step("Tough", 2, new LevelUp.UpgradeSetting { type = UpgradeType.Health, value = 1.2f, isMultiplier = true }),
			Step("Sharp", 2, new LevelUp.UpgradeSetting { type = UpgradeType.Attack, value = 14f }),
			Step("Reach", 3, new LevelUp.UpgradeSetting { type = UpgradeType.AttackRange, value = 5f, valueType = LevelUp.UpgradeSetting.ValueType.Add }),
		});
	}

	static LevelUp Step(string _name, int _level, LevelUp.UpgradeSetting _setting)
	{
		// Each LevelUp holds exactly one setting, which is why RunData reads upgrades[0].
		return new LevelUp { name = _name, toLevel = _level, upgrades = new[] { _setting } };
	}

	/// <summary>Runs the method carrying [ContextMenu(_item)], as the editor's menu does.</summary>
	public static void Menu(Component _target, string _item)
	{
		// Scans instance methods, public and non-public. Every one whose ContextMenu item equals
		// _item runs. Invoke passes no arguments, so the method must take none.
		foreach (MethodInfo method in _target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			ContextMenu menu = method.GetCustomAttribute<ContextMenu>();
			if (menu != null && menu.menuItem == _item) method.Invoke(_target, null);
		}
	}
	#endregion

	/// <summary>A point on the ground.</summary>
	public static Vector3 At(float _x, float _z)
	{
		// Height is always 0. The second argument is z, the ground's depth axis in these scenes.
		return new Vector3(_x, 0f, _z);
	}

	static string Hp(PlayerController _unit)
	{
		// For example, Knight 30/100, with (ghost) appended while IsGhost is true.
		return _unit.name + " " + _unit.Health + "/" + _unit.maxHealth + (_unit.IsGhost ? " (ghost)" : "");
	}

	static void RunHeal()
	{
		Kit.Log("-- Heal --");
		Kit.NewScene();
		Kit.Stage();
		// The summoner stands 4 from the cast point at the origin, inside the heal radius of 10.
		SummonerController summoner = BuildSummoner(At(0f, -4f));
		// Distances from the cast point (0, 0) are: knight 6.3, mage 3.2, priest 2.8, tanker 8,
		// archer 14. Only the archer starts outside radius 10.
		PlayerController[] units =
		{
			Unit(UnitType.Knight, At(6f, 2f), 30),
			Unit(UnitType.Mage, At(-3f, 1f), 50, 200),
			Unit(UnitType.Priest, At(-2f, -2f), 0),
			Unit(UnitType.Tanker, At(0f, 8f), 40),
			Unit(UnitType.Archer, At(14f, 0f), 20),
		};
		HealController heal = BuildHeal(UpgradeFacilityManager.UpgradeItem.SKILLA_1, UpgradeFacilityManager.UpgradeItem.SKILLA_2);
		// onRegen is static, so the handler is attached to the class rather than to this scene's
		// heal.
		HealController.onRegen += _count => Kit.Log("onRegen: " + _count + " ghost brought back");
		// Runs one frame so the new objects have gone through a frame before the static aim call.
		EngineHost.Frame();

		// StartAim is called on the class. The Heal Effect child is then read for its clip and for
		// whether it is active while aiming.
		HealController.StartAim(new Vector3(1f, 5f, 1f));
		tk2dSpriteAnimator effect = heal.transform.FindChild("Heal Effect").GetComponent<tk2dSpriteAnimator>();
		Kit.Log("aim at " + heal.transform.position + ", clip " + effect.CurrentClip.name + ", shown " + effect.gameObject.activeSelf);
		HealController.StopAim();
		Kit.Log("aim stopped: enabled " + heal.enabled + ", shown " + effect.gameObject.activeSelf);

		HealController.Heal(Vector3.zero);
		Kit.Log("cast at " + heal.transform.position + ", pulse " + heal.HealEffect + " (10 + 4 x SKILLA_2)");
		// Five one-second steps run past the skill's stayActiveTime of 3 s, so the log covers the
		// end of the zone as well as its start.
		for (int second = 1; second <= 5; second++)
		{
			EngineHost.Run(1f);
			if (second == 2)
			{
				// At (4, -1) the archer is about 4.1 from the cast point, inside radius 10, so
				// from t+2s its health can be compared with the others'.
				units[4].transform.position = At(4f, -1f);
				Kit.Log("the archer walks into the zone");
			}
			string line = "t+" + second + "s:";
			foreach (PlayerController unit in units) line += " " + Hp(unit) + ";";
			Kit.Log(line + " " + Hp(summoner) + ", " + effect.CurrentClip.name + " " + Alpha(effect.Sprite));
		}
		Kit.Log("heal over: enabled " + heal.enabled);
	}

	static void RunFume()
	{
		Kit.Log("-- Fume --");
		Kit.NewScene();
		Kit.Stage();
		BuildSummoner(At(0f, -20f));
		FumeController fume = BuildFume();
		// The goblin at (8, 1) and the troll at (3, 6) are each 5 from the final aim point (3, 1),
		// inside the fume radius of 8. The goblin at (25, 1) is 22 away.
		EnemyController[] enemies =
		{
			Kit.Enemy(FoeType.Goblin, At(8f, 1f)),
			Kit.Enemy(FoeType.Troll, At(3f, 6f)),
			Kit.Enemy(FoeType.Goblin, At(25f, 1f)),
		};
		tk2dSpriteAnimator sprite = fume.transform.FindChild("Main Sprite").GetComponent<tk2dSpriteAnimator>();
		EngineHost.Frame();

		// An attack before any aim, with IsFuming printed right after it.
		FumeController.Attack(Vector3.zero, 2f);
		Kit.Log("attack before aiming: fuming " + FumeController.IsFuming);
		FumeController.StartAim();
		string[] places = { "the skill button", "a rock off the terrain", "the terrain" };
		Vector3[] points = { At(40f, 25f), At(62f, 0f), At(3f, 1f) };
		// The points are fed in this order. After each one a frame runs, and the log shows where
		// the fume stands and whether the aim sprite is active.
		for (int i = 0; i < 3; i++)
		{
			Point(points[i]);
			EngineHost.Frame();
			Kit.Log("pointer on " + places[i] + ": fume at " + fume.transform.position + ", aim shown " + sprite.gameObject.activeSelf);
		}

		// The first attack uses the summoner's fume stayActiveTime of 2. The second passes 99
		// straight after, and the log shows the state after both.
		FumeController.Attack(fume.transform.position, SummonerController.GetSkillByType(Skill.Type.Fume).stayActiveTime);
		FumeController.Attack(fume.transform.position, 99f);
		Kit.Log("attack, then a second one: fuming " + FumeController.IsFuming + ", clip " + sprite.CurrentClip.name + ", sprite at " + sprite.transform.localPosition);
		// Steps of 1, 0.8 and 0.3 s put the samples at 1, 1.8 and 2.1 s after the cast, the last
		// just past the 2 s stay time.
		foreach (float step in new[] { 1f, 0.8f, 0.3f })
		{
			EngineHost.Run(step);
			string line = "t=" + Time.time.ToString("0.0") + "s fuming " + FumeController.IsFuming + ", clip " + sprite.CurrentClip.name + ", alpha " + Alpha(sprite.Sprite) + ":";
			// Accuracy is printed as baseAccuracy plus modAccuracy, with blind added when the
			// ailment animator's object is active.
			foreach (EnemyController enemy in enemies) line += " " + enemy.name + " accuracy " + (enemy.enemyDetail.baseAccuracy + enemy.enemyDetail.modAccuracy) + (enemy.ailmentAnimator.gameObject.activeSelf ? " blind;" : ";");
			Kit.Log(line);
		}
	}

	static void RunMobileAttack()
	{
		Kit.Log("-- Mobile attackers --");
		Kit.NewScene();
		Kit.Stage();
		BuildSummoner(At(0f, -20f));
		// Both units start at 100. The knight at x -40 is 15 from the troll at -55. The archer at
		// the origin is 4 from the hidden trap, 10 from the near goblin and about 20.6 from the
		// second goblin.
		PlayerController archer = Unit(UnitType.Archer, Vector3.zero, 100);
		PlayerController knight = Unit(UnitType.Knight, At(-40f, 0f), 100);
		Mobile(archer);
		Mobile(knight);
		Trap("Spike Trap", At(4f, 0f));
		EnemyController near = Kit.Enemy(FoeType.Goblin, At(10f, 0f));
		EnemyController second = Kit.Enemy(FoeType.Goblin, At(20f, 5f), 20f);
		EnemyController troll = Kit.Enemy(FoeType.Troll, At(-55f, 0f), 30f);
		PlayerController[] units = { archer, knight };
		Kit.Log("unseen trap at x 4, goblins at 10 and 20, troll at -55");
		// Six one-second steps. Before the third, the near goblin jumps to x 45, 45 from the
		// archer. Each line shows how many enemies each unit holds and which one it targets.
		for (int step = 0; step < 6; step++)
		{
			if (step == 2)
			{
				near.transform.position = At(45f, 0f);
				Kit.Log("the goblin steps out of range");
			}
			EngineHost.Run(1f);
			string line = "t=" + Time.time.ToString("0.0") + "s:";
			foreach (PlayerController unit in units) line += " " + unit.name + " holds " + unit.HandlingEnemies.size + ", target " + (unit.CurTarget != null ? unit.CurTarget.name + " at x " + unit.CurTarget.position.x : "none") + ";";
			Kit.Log(line + " HP goblins " + near.GetCurrentHp() + "/" + second.GetCurrentHp() + ", troll " + troll.GetCurrentHp());
		}
	}

	static void RunDetection()
	{
		Kit.Log("-- Detection --");
		Kit.NewScene();
		Kit.Stage();
		// The priest stands at the origin and gets a detection radius of 20.
		PlayerController priest = Unit(UnitType.Priest, Vector3.zero, 100);
		PassiveSkill_Detection detection = Kit.Add<PassiveSkill_Detection>(priest.gameObject, "detectionRadius", 20f);
		// Distances from the priest are: Trap A 8, Trap B about 7.8, Trap C 60, the invisible
		// goblin about 7.1, Plant A about 8.5, Plant B 70. All but Trap C and Plant B lie within
		// 20.
		EnemyTrapController[] traps = { Trap("Trap A", At(8f, 0f)), Trap("Trap B", At(-6f, 5f)), Trap("Trap C", At(60f, 0f)) };
		PassiveSkill_Invisibility shade = Invisible(At(5f, -5f));
		TrollTrapController[] plants = { Plant("Plant A", At(6f, 6f)), Plant("Plant B", At(70f, 0f)) };
		EnemyController shadeFoe = shade.GetComponent<EnemyController>();
		EngineHost.Frame();
		// Both EnemyIsNear queries are printed once, before any DetectionMode call.
		Kit.Log("trap near " + detection.EnemyIsNear_Trap(priest) + ", invisible near " + detection.EnemyIsNear_Invisible(priest));
		// DetectionMode runs three times in a row, so the effect of repeated calls on the same
		// targets shows up line by line.
		for (int call = 1; call <= 3; call++)
		{
			detection.DetectionMode(priest);
			string line = "detection " + call + ":";
			foreach (EnemyTrapController trap in traps) line += " " + trap.name + " " + trap.IsActivated + ";";
			foreach (TrollTrapController plant in plants) line += " " + plant.name + " " + plant.sprite.gameObject.activeSelf + ";";
			Kit.Log(line + " invisible goblin alpha " + shadeFoe.animator.Sprite.color.a + ", hidden " + shadeFoe.HideFromMobileAttacker);
		}
		// 3.1 s is just past the invisible goblin's detectedTime of 3.
		EngineHost.Run(3.1f);
		Kit.Log("after 3 s: invisible goblin detected " + shade.IsDetected + ", hidden " + shadeFoe.HideFromMobileAttacker);
	}

	static string Alpha(tk2dBaseSprite _sprite)
	{
		// Two decimals, so an alpha of 0.5 prints as 0.50.
		return _sprite.color.a.ToString("0.00");
	}

	static void RunMarkersAndBars()
	{
		Kit.Log("-- Markers, bars, star, extra sprites --");
		Kit.NewScene();
		Kit.Stage();
		EndPointController endPoint = BuildEndPoint();
		tk2dBaseSprite circle = endPoint.transform.FindChild("Circle").GetComponent<tk2dBaseSprite>();
		Transform target = endPoint.transform.FindChild("Target");
		// This first PathPoint has no revealTrigger. The second Init below sets Bridge.
		EndPointController.Init(new PathPoint { position = At(30f, 10f) });
		Kit.Log("end point at " + endPoint.transform.position + ", alpha " + Alpha(circle));
		// OnJor is set true, then false, with 1.1 s after each. The circle's alpha and the
		// target's local z are printed each time.
		foreach (bool onJor in new[] { true, false })
		{
			EndPointController.OnJor = onJor;
			EngineHost.Run(1.1f);
			Kit.Log("on the way " + onJor + ": alpha " + Alpha(circle) + ", target z " + target.localPosition.z.ToString("0.00"));
		}
		EndPointController.Init(new PathPoint { position = At(-20f, 40f), revealTrigger = "Bridge" });
		Kit.Log("hidden end point at " + endPoint.transform.position + ", alpha " + Alpha(circle));
		// Gate does not match the revealTrigger Bridge and Bridge does, so the two lines contrast
		// a wrong trigger with the right one.
		foreach (string trigger in new[] { "Gate", "Bridge" })
		{
			EndPointController.Reveal(trigger);
			EngineHost.Run(1.1f);
			Kit.Log("trigger " + trigger + ": alpha " + Alpha(circle));
		}

		PlayerController knight = Unit(UnitType.Knight, Vector3.zero, 100);
		SliderController bar = knight.HealthBarSlider;
		bar.canBlinkSlider = true;
		// onSlided prints the foreground's x scale as a fraction of the background's.
		bar.onSlided += () => Kit.Log("bar slid to " + (bar.foreground.scale.x / bar.background.scale.x).ToString("0.00"));
		// Passing hp minus the current Health sets the knight to exactly 80, 20 and 0: steps of
		// -20, -60 and -20 from 100.
		foreach (int hp in new[] { 80, 20, 0 })
		{
			knight.IncrementHealth(hp - knight.Health);
			EngineHost.Run(0.6f);
			Kit.Log("knight " + knight.Health + ": bar blinking " + LeanTween.isTweening(bar.background.gameObject) + ", alpha " + Alpha(bar.background));
		}
		bar.EnableSlider(false);
		Kit.Log("bar disabled: alpha " + Alpha(bar.foreground) + ", enabled " + bar.enabled);
		bar.ResetForegroundLength();
		Kit.Log("bar reset: length " + bar.foreground.scale.x + ", shown " + bar.foreground.gameObject.activeSelf);
		// A five-light slider is set to 3, 5, 1 and 0 of 5, and the log counts the active light
		// sprites for each value.
		SliderController lights = Bar(Kit.Object("Mana Lights").transform, 5);
		foreach (int value in new[] { 3, 5, 1, 0 })
		{
			lights.UpdateSlider(value, 5);
			Kit.Log("lights " + value + " of 5: " + System.Array.FindAll(lights.valueListSprite, _l => _l.gameObject.activeSelf).Length + " lit");
		}

		// Kit.Set writes the knight's level field directly, before the info bar and the star are
		// built.
		Kit.Set(knight, "level", 3);
		UiInfoBarController infoBar = BuildInfoBar();
		LevelUpStarController star = BuildStar(knight.transform);
		// Level 9 has no clip among Level Up Star 1 to 3, and the log prints the sprite id the
		// star ends on.
		star.SetSpriteToLevelUpLastFrame(9);
		Kit.Log("star for an unknown level 9: sprite " + star.Animator.Sprite.spriteId);
		// Plays for level 3 with the knight. After 1.1 s the clip name, the info bar's level label
		// and particle 0 are printed.
		star.PlayAnimation(3, knight);
		EngineHost.Run(1.1f);
		Kit.Log("star played " + star.Animator.CurrentClip.name + ": label '" + infoBar.levelLabel.text + "', particle 0 shown " + infoBar.levelUpParticle.particles[0].gameObject.activeSelf);
		star.SetSpriteToLevelUpLastFrame(2);
		Kit.Log("star at the end of level 2: sprite " + star.Animator.Sprite.spriteId);

		ExtraSpriteController hit = AnimatedExtra(knight.transform, ExtraSpriteController.Type.Hit_Effect);
		ExtraSpriteController glow = AnimatedExtra(knight.transform, ExtraSpriteController.Type.Heal_Effect);
		// Hit and Heal start with different flag arguments. The glow's local z is printed here and
		// again after the unknown clip Sparkle.
		hit.Play("Hit", false, true);
		glow.Play("Heal", true);
		Kit.Log("hit playing " + hit.IsPlaying() + "; floor glow playing " + glow.IsPlaying() + " at z " + glow.transform.localPosition.z);
		EngineHost.Run(0.6f);
		Kit.Log("0.6 s on: hit playing " + hit.IsPlaying() + ", glow " + glow.IsPlaying());
		glow.Play("Sparkle", false, true);
		Kit.Log("unknown clip Sparkle: glow playing " + glow.IsPlaying() + ", z " + glow.transform.localPosition.z);
		GameObject slots = Kit.Object("Summon Slots", knight.transform);
		Kit.Add<tk2dSprite>(slots);
		tk2dAnimatedSprite[] slotSprites = new tk2dAnimatedSprite[3];
		// Each slot sprite starts with scale (3, -2, 1). The log below prints slot 2's scale after
		// SetInitialSortingOrder(4).
		for (int i = 0; i < 3; i++) slotSprites[i] = Kit.Add<tk2dAnimatedSprite>(Kit.Object("Slot " + i, slots.transform), "scale", new Vector3(3f, -2f, 1f));
		ExtraSpriteController slotSet = Kit.Add<ExtraSpriteController>(slots, "type", ExtraSpriteController.Type.Summon_Slots, "animatedSprites", slotSprites);
		// The slots object's activeSelf is printed here and again after EnableSprites(true).
		Kit.Log("summon slots at start: shown " + slots.activeSelf);
		slotSet.EnableSprites(true);
		slotSet.SetInitialSortingOrder(4);
		Kit.Log("summon slots shown " + slots.activeSelf + ", order " + slotSet.GetSprite().SortingOrder + ", slot scale " + slotSprites[2].scale);
	}

	static void RunData()
	{
		Kit.Log("-- Upgrades, game time, values --");
		Kit.NewScene();
		// Only a main camera is made here; these data checks set up no stage.
		Camera camera = Kit.MainCamera();
		UpgradeController upgrades = BuildUpgrades();
		// The builder has two level-ups at level 2 and none at level 5.
		Kit.Log("level 2 upgrades: " + upgrades.GetUpgradeByLevel(2).Count + ", level 5: " + upgrades.GetUpgradeByLevel(5).Count);
		Menu(upgrades, "Update Data");
		foreach (LevelUp levelUp in upgrades.levelUps)
		{
			LevelUp.UpgradeSetting setting = levelUp.upgrades[0];
			Kit.Log(levelUp.name + " at level " + levelUp.toLevel + ": " + setting.type + " " + setting.valueType + " " + setting.value);
		}
		// Tough is the first level-2 entry and holds only a Health setting, so the AttackSpeed
		// lookup asks for a type it does not hold.
		LevelUp tough = upgrades.GetUpgradeByLevel(2)[0];
		Kit.Log("Tough's Health " + tough.GetUpgrade(UpgradeType.Health).value + ", AttackSpeed missing " + (tough.GetUpgrade(UpgradeType.AttackSpeed) == null));

		GameTime time = new GameTime();
		// 75.37 s is one minute and 15.37 s. 3599.99 s is 0.01 s short of an hour, so rounded-up
		// tenths would carry into seconds and minutes. 9.5 s has no whole minute.
		foreach (float total in new[] { 75.37f, 3599.99f, 9.5f })
		{
			time.Total = total;
			Kit.Log("game time " + total + ": " + time.Minutes + "m " + time.Seconds + "s " + time.Tenths + " tenths");
		}

		// The first pass prints Values before any Values object exists and at the camera's
		// starting aspect. The object added and the 4/3 aspect set at the end of that pass are
		// what the second pass prints.
		for (int pass = 0; pass < 2; pass++)
		{
			Kit.Log((pass == 0 ? "default values" : "scene values") + " at aspect " + camera.aspect.ToString("0.00") + ": " + Values.DragUnit + ", " + Values.CancelCameraMove + ", "
				+ Values.DragMap + ", " + Values.SfxMaxDistToSummoner + ", focus extra " + Values.CameraFocusExtra.ToString("0.000"));
			Kit.Add<Values>(Kit.Object("Values"), "dragMoveThresholdUnit", 12f, "cameraFocusExtra", 8f, "sfxMaxDistToSummoner", 60f);
			camera.aspect = 4f / 3f;
		}
	}
}
