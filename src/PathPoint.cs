using UnityEngine;

/// <summary>
/// A point of the enemies' path. A non-empty revealTrigger keeps the point hidden until that
/// trigger fires.
/// </summary>
[System.Serializable]
public class PathPoint
{
	public string revealTrigger;
	public Vector3 position;
}
