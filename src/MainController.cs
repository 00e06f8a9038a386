using UnityEngine;
using LitJson;

/// <summary>
/// Game-wide access to the game data and the audio.
/// </summary>
public static class MainController
{
	public const string GAME_DATA_PATH = "Data/GameData";

	private static GameData gameData;
	public static GameData GameData
	{
		get
		{
			if(gameData == null)
			{
				// Class types are stored by name.
				JsonMapper.RegisterImporter<string, PlayerController.ClassType>(
					_name => (PlayerController.ClassType)System.Enum.Parse(typeof(PlayerController.ClassType), _name));
				JsonMapper.RegisterImporter<string, EnemyController.ClassType>(
					_name => (EnemyController.ClassType)System.Enum.Parse(typeof(EnemyController.ClassType), _name));
				TextAsset text = Resources.Load(GAME_DATA_PATH) as TextAsset;
				gameData = JsonMapper.ToObject<GameData>(text.text);
			}
			return gameData;
		}
	}

	public static GameData.Quest GetQuest(string _id)
	{
		foreach(GameData.Quest quest in GameData.quests)
		{
			if(quest.id.Equals(_id))
			{
				return quest;
			}
		}
		return null;
	}

	public static GameData.UnitRecruit GetUnitRecruit(PlayerController.ClassType _classType)
	{
		foreach(GameData.UnitRecruit recruit in GameData.unitRecruits)
		{
			if(recruit.classType == _classType)
			{
				return recruit;
			}
		}
		return null;
	}

	#region Audio
	private static bool canPlayMusic = true;
	/// <summary>
	/// The player's music setting.
	/// </summary>
	public static bool CanPlayMusic
	{
		get { return canPlayMusic; }
		set { canPlayMusic = value; }
	}

	/// <summary>
	/// Empty names are ignored, since inspector fields may leave the sound out.
	/// </summary>
	public static void PlayAudio_SoundEffect(string _audioId)
	{
		if(!string.IsNullOrEmpty(_audioId))
		{
			AudioController.Play(_audioId);
		}
	}

	public static void PlayAudio_SoundEffect_UI(string _audioId)
	{
		PlayAudio_SoundEffect(_audioId);
	}

	public static void PlayAudio_Music(string _audioId)
	{
		if(CanPlayMusic)
		{
			AudioController.PlayMusic(_audioId);
		}
	}

	/// <summary>
	/// Tap sound of the menus (variant 1) or of the battle field (variant 0).
	/// </summary>
	public static void GenericTapSFX(int _variant = 1)
	{
		PlayAudio_SoundEffect_UI("SFX_Tap_" + _variant);
	}
	#endregion
}
