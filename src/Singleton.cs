using UnityEngine;

/// <summary>
/// The scene's single instance of T, found on first use, so subclasses keep their own Awake.
/// </summary>
public class Singleton<T> : CachedTransformObject where T : MonoBehaviour
{
	static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null) instance = (T)FindObjectOfType(typeof(T));
			return instance;
		}
	}
}
