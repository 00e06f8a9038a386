using UnityEngine;

/// <summary>
/// Pop-open and shrink-close tweens for menu panels.
/// </summary>
public static class UiOpenCloseController
{
	/// <summary>
	/// Tweens the scale of _go from its current value to _toScale.
	/// </summary>
	public static void Open(GameObject _go, Vector3 _toScale, float _time, LeanTweenType _ease, float _delay)
	{
		LeanTween.cancel(_go);
		LeanTween.scale(_go, _toScale, _time, Instant.Hash(_ease, _delay));
	}

	/// <summary>
	/// Shrinks _go to nothing, over _time when _fadeOut is true and at once otherwise, then calls
	/// _method on _target by name (private methods included).
	/// </summary>
	public static void Close(GameObject _go, float _time, GameObject _target, string _method, bool _fadeOut)
	{
		LeanTween.cancel(_go);
		LeanTween.scale(_go, Vector3.zero, _fadeOut ? _time : 0f, Instant.Hash(LeanTweenType.easeInBack, 0f, _method, _target));
	}
}
