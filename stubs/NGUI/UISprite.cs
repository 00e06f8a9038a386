// Stand-in for the NGUI library: UISprite, a widget showing one named sprite of an atlas.
using UnityEngine;

public class UISprite : UIWidget
{
	[SerializeField] UIAtlas spriteAtlas;
	[SerializeField] string sprite;

	public UIAtlas atlas
	{
		get { return spriteAtlas; }
		set { spriteAtlas = value; }
	}

	public string spriteName
	{
		get { return sprite; }
		set { sprite = value; }
	}
}
