/*
 * Plays or freezes a numbered level-up star animation. When played, it waits for the clip to
 * finish before emitting the level-up effect and updating the level rank display.
 */
using UnityEngine;
using System.Collections;

public class LevelUpStarController : MonoBehaviour
{
	tk2dSpriteAnimator _animator;

	public tk2dSpriteAnimator Animator
	{
		get
		{
			if (_animator == null)
			{
				_animator		= GetComponentInChildren<tk2dSpriteAnimator>();
			}
			return _animator;
		}
	}

	public void SetSpriteToLevelUpLastFrame(int _level)
	{
		if (Helper.IsActive(Animator.Sprite) == false) Helper.SetActive(Animator.Sprite, true);
		tk2dSpriteAnimationClip	_clip					= Animator.GetClipByName("Level Up Star " + _level);
		if (_clip != null)
		{
			// Shows the clip's final frame directly without playing it. If no clip matches the
			// level, nothing changes.
			Animator.Sprite.spriteId					= _clip.GetFrame(_clip.frames.Length - 1).spriteId;
		}
	}

	public void PlayAnimation(int _level, PlayerController _statUpTarget)
	{
		if (Helper.IsActive(Animator.Sprite) == false) Helper.SetActive(Animator.Sprite, true);
		Helper.PlayOnce(Animator, "Level Up Star " + _level);
		StartCoroutine(WaitThenPlayParticle(Helper.ClipLength(Animator, "Level Up Star " + _level), _statUpTarget));
	}

	public void Hide()
	{
		Helper.SetActive(Animator.Sprite, false);
	}

	IEnumerator WaitThenPlayParticle(float _waitTime, PlayerController _statUpTarget)
	{
		// The absolute value keeps the wait non-negative whatever ClipLength returns.
		yield return new WaitForSeconds(Mathf.Abs(_waitTime));
		UiInfoBarController.EmitLevelUpEffect();
		UiInfoBarController.ForceLevelRankChange(_statUpTarget.Level);
	}
	
	//	MonoBehaviour's functions
	protected void Awake()
	{
		// Lays the sprite flat, scales it and makes it follow the parent sorting order. It starts
		// hidden until one of the public methods shows it.
		Animator.transform.eulerAngles		= new Vector3(90, 0, 0);
		Animator.Sprite.scale				= Vector3.one * 96;
		Animator.Sprite.inheritSortingOrder	= 1;
		Animator.Sprite.followParentSortingOrder	= true;

		Helper.SetActive(Animator.Sprite, false);
	}
}
