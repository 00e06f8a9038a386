using UnityEngine;

/// <summary>
/// Floating messages over units.
/// </summary>
public static class HitDisplayController
{
	public enum HitMessage
	{
		Detected,
	}

	/// <summary>
	/// Shows _message at _pos, drawn at _sortingOrder; _source is the object the message is about.
	/// </summary>
	public static void DisplayHitMessage(Vector3 _pos, int _sortingOrder, HitMessage _message, Transform _source)
	{
		Debug.Log(_message + " (" + _source.name + ") at " + _pos + ", order " + _sortingOrder);
	}
}
