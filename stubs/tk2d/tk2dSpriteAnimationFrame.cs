// Stand-in for the 2D Toolkit (tk2d) library: tk2dSpriteAnimationFrame, one frame of an animation clip.
using System;

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public int spriteId;

	/// <summary>A frame whose eventInfo is not empty carries an event.</summary>
	public string eventInfo = "";
}
