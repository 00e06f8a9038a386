// Stand-in for the NGUI library: UIAtlas, a sprite atlas asset that may redirect to a replacement atlas.
using UnityEngine;

/// <summary>
/// A reference atlas: while replacement is set, spriteMaterial is the replacement's, so widgets
/// pointing at this atlas draw with the replacement.
/// </summary>
public class UIAtlas : MonoBehaviour
{
	[SerializeField] UIAtlas replacementAtlas;
	[SerializeField] Material material;

	public UIAtlas replacement
	{
		get { return replacementAtlas; }
		// An atlas cannot replace itself: it is then left without a replacement.
		set { replacementAtlas = value == this ? null : value; }
	}

	public Material spriteMaterial
	{
		get { return replacementAtlas != null ? replacementAtlas.spriteMaterial : material; }
		set
		{
			if (replacementAtlas != null) replacementAtlas.spriteMaterial = value;
			else material = value;
		}
	}
}
