using UnityEngine;

/// <summary>
/// Like Singleton, but creates its own GameObject when the scene holds none.
/// </summary>
public class SelfCreatedSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null) instance = (T)FindObjectOfType(typeof(T));
			if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
			return instance;
		}
	}
}
