// Stand-in for the NGUI library: UIGrid, which lays its children out in cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	/// <summary>
	/// Puts the active children in a row at once, in sibling order, one cellWidth apart from
	/// local x 0 (y 0, z kept).
	/// </summary>
	public void Reposition()
	{
		int cell = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(cell * cellWidth, 0f, child.localPosition.z);
			++cell;
		}
	}
}
