using UnityEngine;
using LitJson;

/// <summary>
/// The level's scene data, read once from the Resources text asset, and the placing of the
/// level's extra assets.
/// </summary>
public static class SceneInfoController
{
	public const string LEVEL_PATH = "Data/Level1";

	private static SceneInfoData data;
	private static SceneInfoData Data
	{
		get
		{
			if(data == null)
			{
				// Enemy classes are stored by name.
				JsonMapper.RegisterImporter<string, EnemyController.ClassType>(
					_name => (EnemyController.ClassType)System.Enum.Parse(typeof(EnemyController.ClassType), _name));
				TextAsset text = Resources.Load(LEVEL_PATH) as TextAsset;
				data = JsonMapper.ToObject<SceneInfoData>(text.text);
			}
			return data;
		}
	}

	public static SceneInfoData.EndlessMode endlessMode
	{
		get { return Data.endlessMode; }
	}

	public static EnemySpawn[] EnemySpawns
	{
		get { return Data.sceneInfo.enemySpawns; }
	}

	public static EnemySpawn GetEnemySpawn(string _name)
	{
		foreach(EnemySpawn spawn in EnemySpawns)
		{
			if(spawn.name.Equals(_name))
			{
				return spawn;
			}
		}
		return null;
	}

	/// <summary>
	/// Places the asset's prefab, Resources path + name, at its position.
	/// </summary>
	public static void AddGameAssets(SceneInfoData.GameAsset _asset)
	{
		GameObject prefab = Resources.Load(_asset.path + _asset.name) as GameObject;
		Object.Instantiate(prefab, _asset.position, Quaternion.identity);
	}
}
