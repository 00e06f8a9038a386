// Stand-in for the 2D Toolkit (tk2d) library: tk2dAnimatedSprite, the legacy animated sprite, which plays through an animator.
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
	/// <summary>The animator on the same GameObject, added on first use.</summary>
	public tk2dSpriteAnimator Animator
	{
		get
		{
			tk2dSpriteAnimator animator = GetComponent<tk2dSpriteAnimator>();
			if (animator == null) animator = gameObject.AddComponent<tk2dSpriteAnimator>();
			return animator;
		}
	}
}
