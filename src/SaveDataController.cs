using UnityEngine;
using System.IO;
using LitJson;

/// <summary>
/// The player's save, a JSON file under persistentDataPath. It is read when the controller wakes;
/// with no file the save starts from the game data: every quest and unit recruit unlocked, the
/// recruits owned as the data says, and START_COINS.
/// </summary>
public class SaveDataController : SelfCreatedSingleton<SaveDataController>
{
	public const string SAVE_FILE_NAME = "SaveData.json";
	public const int START_COINS = 500;

	private SaveSlot slot;
	/// <summary>
	/// The recruit entries the tavern shows and changes, one per slot.unlockedUnits entry, built
	/// from the game data's recruit of that class.
	/// </summary>
	private GameData.UnitRecruit[] unitRecruits;

	public static string SavePath
	{
		get { return Path.Combine(Application.persistentDataPath, SAVE_FILE_NAME); }
	}

	public SaveSlot Slot
	{
		get { return slot; }
	}

	public SaveSlot.UnlockedQuest[] UnlockedQuests
	{
		get { return slot.unlockedQuests; }
	}

	/// <summary>
	/// The save's own entry, so an owned flag set on it is saved; null if the unit is not unlocked.
	/// </summary>
	public GameData.UnitRecruit GetUnlockedUnitRecruit(PlayerController.ClassType _classType)
	{
		foreach(GameData.UnitRecruit recruit in unitRecruits)
		{
			if(recruit.classType == _classType)
			{
				return recruit;
			}
		}
		return null;
	}

	/// <summary>
	/// Copies the owned flags of the recruit entries into the slot.
	/// </summary>
	public void UpdateUnitEnemyCollection()
	{
		for(int i = 0; i < unitRecruits.Length; i++)
		{
			slot.unlockedUnits[i].owned = unitRecruits[i].owned;
		}
	}

	/// <summary>
	/// Writes the slot; updateCollection first copies the recruits' owned flags into it.
	/// </summary>
	public void SaveGameData(bool _updateCollection)
	{
		if(_updateCollection) UpdateUnitEnemyCollection();
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(SavePath, JsonMapper.ToJson(slot));
	}

	private void Load()
	{
		slot = File.Exists(SavePath) ? JsonMapper.ToObject<SaveSlot>(File.ReadAllText(SavePath)) : NewSlot();

		unitRecruits = new GameData.UnitRecruit[slot.unlockedUnits.Length];
		for(int i = 0; i < unitRecruits.Length; i++)
		{
			GameData.UnitRecruit data = MainController.GetUnitRecruit(slot.unlockedUnits[i].classType);
			unitRecruits[i] = new GameData.UnitRecruit {
				classType = data.classType,
				owned = slot.unlockedUnits[i].owned,
				price = data.price,
				truePrice = data.truePrice,
				textColorTint = data.textColorTint };
		}
	}

	private static SaveSlot NewSlot()
	{
		GameData data = MainController.GameData;
		SaveSlot newSlot = new SaveSlot();
		newSlot.coins = START_COINS;
		newSlot.unlockedQuests = new SaveSlot.UnlockedQuest[data.quests.Length];
		for(int i = 0; i < data.quests.Length; i++)
		{
			newSlot.unlockedQuests[i] = new SaveSlot.UnlockedQuest { id = data.quests[i].id };
		}
		newSlot.unlockedUnits = new SaveSlot.UnlockedUnit[data.unitRecruits.Length];
		for(int i = 0; i < data.unitRecruits.Length; i++)
		{
			newSlot.unlockedUnits[i] = new SaveSlot.UnlockedUnit { classType = data.unitRecruits[i].classType, owned = data.unitRecruits[i].owned };
		}
		return newSlot;
	}

	protected void Awake()
	{
		Load();
	}
}
