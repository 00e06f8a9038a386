// Stand-in for the 2D Toolkit (tk2d) library: tk2dBaseSprite, the base of tk2d sprites, with the game's sorting-order additions.
using UnityEngine;

/// <summary>
/// State lives in serialized fields so that copies made by Instantiate keep it.
/// </summary>
public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] Color spriteColor = Color.white;
	[SerializeField] Vector3 spriteScale = Vector3.one;
	[SerializeField] int sortingOrder;

	public int spriteId;

	/// <summary>When set, SortingOrder is the nearest parent sprite's SortingOrder plus inheritSortingOrder.</summary>
	public bool followParentSortingOrder;
	public int inheritSortingOrder;

	public Color color
	{
		get { return spriteColor; }
		set { spriteColor = value; }
	}

	public Vector3 scale
	{
		get { return spriteScale; }
		set { spriteScale = value; }
	}

	/// <summary>The renderer's sorting order. Setting it stores the sprite's own order, used while it does not follow a parent.</summary>
	public int SortingOrder
	{
		get
		{
			if (followParentSortingOrder)
			{
				for (Transform parent = transform.parent; parent != null; parent = parent.parent)
				{
					tk2dBaseSprite parentSprite = parent.GetComponent<tk2dBaseSprite>();
					if (parentSprite != null) return parentSprite.SortingOrder + inheritSortingOrder;
				}
			}
			return sortingOrder;
		}
		set { sortingOrder = value; }
	}

	public GameObject CachedGameObject
	{
		get { return gameObject; }
	}

	/// <summary>
	/// The sprites are drawn one texel per pixel at scale 1, so pixel perfect is a scale of
	/// magnitude 1 on each axis; flips (negative axes) are kept.
	/// </summary>
	public void MakePixelPerfect()
	{
		spriteScale = new Vector3(Sign(spriteScale.x), Sign(spriteScale.y), Sign(spriteScale.z));
	}

	static float Sign(float value)
	{
		return value < 0f ? -1f : 1f;
	}
}
