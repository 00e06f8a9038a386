using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The battle's controller: its object is the stage that bullets and effects are parented to, and
/// it keeps the characters ordered by depth. The battle counts as started from its first frame.
/// </summary>
public class GameController : CachedTransformObject
{
	/// <summary>
	/// Highest level of the summoner's skill upgrades, UpgradeFacilityManager.UpgradeItem.SKILLA_n.
	/// </summary>
	public const int MaxUpgradeLevelCH = 3;

	/// <summary>
	/// Prefabs loaded from Resources, by name; emptied for each new battle.
	/// </summary>
	public static Dictionary<string, GameObject> cachedPrefabs = new Dictionary<string, GameObject>();

	/// <summary>
	/// Set to have the characters ordered by depth on the next frame.
	/// </summary>
	public static bool ForceAlignCharacter { get; set; }

	private static GameController game;

	private BetterList<Transform> characters = new BetterList<Transform>();
	private bool started;

	public static GameObject StageGo
	{
		get { return game.CachedGameObject; }
	}

	public static bool IsActive
	{
		get { return game != null && game.enabled; }
	}

	public static bool GameStarted
	{
		get { return IsActive && game.started; }
	}

	public static void AddCharacter(Transform _character)
	{
		if(game != null) Helper.AddOnce(game.characters, _character);
	}

	public static void RemoveCharacter(Transform _character)
	{
		if(game != null) Helper.RemoveOnce(game.characters, _character);
	}

	public static string AudioMaker_Skill(string _unit, string _skill)
	{
		return "SFX_" + _unit + "_" + _skill;
	}

	/// <summary>
	/// Lower on the ground (smaller z) draws in front: the characters' sprites get sorting orders
	/// in the order of falling z.
	/// </summary>
	private void AlignCharacters()
	{
		characters.Sort((_a, _b) => _b.position.z.CompareTo(_a.position.z));
		for(int i = 0; i < characters.size; i++)
		{
			tk2dBaseSprite sprite = characters[i].GetComponentInChildren<tk2dBaseSprite>();
			if(sprite != null) sprite.SortingOrder = i;
		}
	}

	protected void Awake()
	{
		game = this;
		cachedPrefabs.Clear();
	}

	protected void Start()
	{
		started = true;
	}

	protected void Update()
	{
		if(ForceAlignCharacter)
		{
			AlignCharacters();
			ForceAlignCharacter = false;
		}
	}
}
