using UnityEngine;

/// <summary>
/// A panel shared by several screens: its sprites are pointed at the atlas of the screen that
/// shows it, since each screen loads only its own atlases.
/// </summary>
public class SwitchAtlasPanel : CachedTransformObject
{
	public enum AtlasType { Tavern }

	/// <summary>
	/// One atlas per AtlasType, in the enum's order.
	/// </summary>
	public UIAtlas[] atlases;

	protected void SwitchAtlas(AtlasType _type)
	{
		foreach(UISprite sprite in GetComponentsInChildren<UISprite>())
		{
			sprite.atlas = atlases[(int)_type];
		}
	}
}
