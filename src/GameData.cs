using UnityEngine;

/// <summary>
/// The game's data, read by MainController from Resources "Data/GameData": the encyclopedia
/// collection, the unit recruits of the tavern and the quests.
/// </summary>
public class GameData
{
	public Collection collection;
	public UnitRecruit[] unitRecruits;
	public Quest[] quests;

	public class Collection
	{
		public UnitCollection[] units;
		public EnemyCollection[] enemies;
	}

	/// <summary>
	/// Name and description are localization keys. Hidden entries stay out of the encyclopedia.
	/// </summary>
	public class UnitCollection
	{
		public PlayerController.ClassType classType;
		public string name;
		public string description;
		public bool hidden;
		public CharacterDetail detail;
	}

	public class EnemyCollection
	{
		public EnemyController.ClassType classType;
		public string description;
		public bool hidden;
		public CharacterDetail detail;
	}

	/// <summary>
	/// The stats the encyclopedia shows for a unit or an enemy.
	/// </summary>
	public class CharacterDetail
	{
		public int health;
		public int damage;
		public float range;
	}

	/// <summary>
	/// A price of 0 means no coin price; an empty truePrice means no store purchase.
	/// </summary>
	public class UnitRecruit
	{
		public PlayerController.ClassType classType;
		public bool owned;
		public int price;
		public string truePrice;
		public Color textColorTint;
	}

	/// <summary>
	/// The id is also the quest's English text; reward 1 to 3 picks the coin reward.
	/// </summary>
	public class Quest
	{
		public string id;
		public int reward;
	}
}
