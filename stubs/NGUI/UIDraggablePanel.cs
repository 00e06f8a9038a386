// Stand-in for the NGUI library: UIDraggablePanel, a scroll view that moves its content inside a clip area.
using UnityEngine;

/// <summary>
/// Scrolling moves this panel's own transform; everything below it is the content. The clip area
/// is fixed in the parent's space (clipCenter, clipSize). The content's bounds cover each active
/// widget below the panel (its position plus or minus half its scale: NGUI 2 widgets are sized by
/// scale) and the position of each other active transform. Moves happen at once.
/// </summary>
public class UIDraggablePanel : MonoBehaviour
{
	public Vector2 clipCenter;
	public Vector2 clipSize = new Vector2(1024f, 768f);

	/// <summary>Scrolls back to the start: the content's left edge on the clip's left, its top on the clip's top.</summary>
	public void ResetPosition()
	{
		Vector2 min, max;
		if (!ContentBounds(out min, out max)) return;
		Move(clipCenter.x - clipSize.x * 0.5f - min.x, clipCenter.y + clipSize.y * 0.5f - max.y);
	}

	/// <summary>
	/// Moves the content back inside the clip area: content smaller than the area is kept within
	/// it, larger content must cover it. Returns whether it moved.
	/// </summary>
	public bool RestrictWithinBounds(bool instant)
	{
		Vector2 min, max;
		if (!ContentBounds(out min, out max)) return false;
		float dx = Constrain(min.x, max.x, clipCenter.x, clipSize.x);
		float dy = Constrain(min.y, max.y, clipCenter.y, clipSize.y);
		Move(dx, dy);
		return dx != 0f || dy != 0f;
	}

	/// <summary>Whether dragging may scroll is only read by NGUI's own drag handling, which the
	/// host does not play: nothing to do.</summary>
	public void CheckShouldMove() { }

	static float Constrain(float min, float max, float center, float size)
	{
		float clipMin = center - size * 0.5f;
		float clipMax = center + size * 0.5f;
		bool fits = max - min <= size;
		if (fits ? min < clipMin : min > clipMin) return clipMin - min;
		if (fits ? max > clipMax : max < clipMax) return clipMax - max;
		return 0f;
	}

	void Move(float dx, float dy)
	{
		transform.localPosition += new Vector3(dx, dy, 0f);
	}

	/// <summary>The content's bounds in the parent's space; false when there is no active content.</summary>
	bool ContentBounds(out Vector2 min, out Vector2 max)
	{
		min = new Vector2(float.MaxValue, float.MaxValue);
		max = new Vector2(float.MinValue, float.MinValue);
		Collect(transform, transform.localPosition, transform.localRotation, transform.localScale, ref min, ref max);
		return min.x <= max.x;
	}

	/// <summary>pos, rot and scale map a point of parent's local space into this panel's parent space.</summary>
	static void Collect(Transform parent, Vector3 pos, Quaternion rot, Vector3 scale, ref Vector2 min, ref Vector2 max)
	{
		foreach (Transform child in parent)
		{
			if (!child.gameObject.activeSelf) continue;
			Vector3 childPos = pos + rot * Vector3.Scale(scale, child.localPosition);
			Quaternion childRot = rot * child.localRotation;
			Vector3 childScale = Vector3.Scale(scale, child.localScale);
			Vector2 half = Vector2.zero;
			if (child.GetComponent<UIWidget>() != null)
			{
				half = new Vector2(Mathf.Abs(childScale.x), Mathf.Abs(childScale.y)) * 0.5f;
			}
			min = new Vector2(Mathf.Min(min.x, childPos.x - half.x), Mathf.Min(min.y, childPos.y - half.y));
			max = new Vector2(Mathf.Max(max.x, childPos.x + half.x), Mathf.Max(max.y, childPos.y + half.y));
			Collect(child, childPos, childRot, childScale, ref min, ref max);
		}
	}
}
