// Stand-in for the ClockStone Audio Toolkit: ObjectPoolController, which reuses deactivated copies of prefabs.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Destroy deactivates a pooled copy and keeps it for the next Instantiate of the same prefab,
/// which reactivates it (OnEnable runs again). Copies destroyed for real meanwhile are skipped.
/// </summary>
public static class ObjectPoolController
{
	static readonly Dictionary<GameObject, GameObject> prefabOfCopy = new Dictionary<GameObject, GameObject>(ReferenceEqualityComparer.Instance);
	static readonly Dictionary<GameObject, List<GameObject>> freeCopies = new Dictionary<GameObject, List<GameObject>>(ReferenceEqualityComparer.Instance);

	public static GameObject Instantiate(GameObject prefab)
	{
		List<GameObject> free;
		if (freeCopies.TryGetValue(prefab, out free))
		{
			while (free.Count > 0)
			{
				GameObject copy = free[0];
				free.RemoveAt(0);
				if (copy == null)
				{
					prefabOfCopy.Remove(copy);
					continue;
				}
				if (copy.activeSelf) continue;
				copy.SetActive(true);
				return copy;
			}
		}
		GameObject made = (GameObject)Object.Instantiate(prefab);
		prefabOfCopy[made] = prefab;
		return made;
	}

	/// <summary>Deactivates a copy made here for reuse; any other object is destroyed.</summary>
	public static void Destroy(GameObject obj)
	{
		GameObject prefab;
		if (!prefabOfCopy.TryGetValue(obj, out prefab))
		{
			Object.Destroy(obj);
			return;
		}
		obj.SetActive(false);
		List<GameObject> free;
		if (!freeCopies.TryGetValue(prefab, out free)) freeCopies[prefab] = free = new List<GameObject>();
		if (!free.Contains(obj)) free.Add(obj);
	}
}
