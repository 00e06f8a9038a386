using UnityEngine;

/// <summary>
/// Base of most game behaviours: caches transform, gameObject and the box collider on first use.
/// Declares no Unity messages, so subclasses can declare their own.
/// </summary>
public class CachedTransformObject : MonoBehaviour
{
	Transform _cachedTransform;
	public Transform CachedTransform
	{
		get
		{
			if (_cachedTransform == null) _cachedTransform = transform;
			return _cachedTransform;
		}
	}

	GameObject _cachedGameObject;
	public GameObject CachedGameObject
	{
		get
		{
			if (_cachedGameObject == null) _cachedGameObject = gameObject;
			return _cachedGameObject;
		}
	}

	BoxCollider _cachedBoxCollider;
	public BoxCollider CachedBoxCollider
	{
		get
		{
			if (_cachedBoxCollider == null) _cachedBoxCollider = GetComponent<BoxCollider>();
			return _cachedBoxCollider;
		}
	}

	/// <summary>
	/// The endless-mode HUD of the scene.
	/// </summary>
	public static UiEndlessMode UI_ENDLESS
	{
		get { return UiEndlessMode.Instance; }
	}
}
