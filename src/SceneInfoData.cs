using UnityEngine;

/// <summary>
/// One level's scene data as stored in Resources/Data/Level&lt;n&gt;.json.
/// </summary>
[System.Serializable]
public class SceneInfoData
{
	public SceneInfo sceneInfo;
	public EndlessMode endlessMode;

	/// <summary>
	/// A Resources prefab placed in the level, loaded from path + name.
	/// </summary>
	[System.Serializable]
	public class GameAsset
	{
		public string name;
		public string path;
		public Vector3 position;
	}

	[System.Serializable]
	public class SceneInfo
	{
		public EnemySpawn[] enemySpawns;
	}

	/// <summary>
	/// Endless-mode settings: the wave interval starts at intervalMax and drops by intervalDecay
	/// every intervalDecayCond waves, down to intervalMin.
	/// </summary>
	[System.Serializable]
	public class EndlessMode
	{
		public float intervalMax;
		public float intervalMin;
		public float intervalDecay;
		public int intervalDecayCond;
		public Wave[] waves;

		/// <summary>
		/// Names of the enemy spawns this wave adds to the pool.
		/// </summary>
		[System.Serializable]
		public class Wave
		{
			public string[] spawns;
		}
	}
}
