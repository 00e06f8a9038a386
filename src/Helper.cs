using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Small shared helpers on engine and library types; several are also extension methods.
/// </summary>
public static class Helper
{
	#region Math
	public static float Abs(float _value)
	{
		return Mathf.Abs(_value);
	}

	public static float Clamp(float _value, float _min, float _max)
	{
		return Mathf.Clamp(_value, _min, _max);
	}

	/// <summary>
	/// The value in whole hundredths, truncated, to compare values to two decimals.
	/// </summary>
	public static int Int100(float _value)
	{
		return (int)(_value * 100f);
	}

	/// <summary>
	/// The point on the ground plane (XZ).
	/// </summary>
	public static Vector3 yZeroed(this Vector3 _vector)
	{
		_vector.y = 0f;
		return _vector;
	}

	/// <summary>
	/// A closed ring on the ground plane: segments + 1 points, the last one on the first.
	/// </summary>
	public static Vector3[] CirclePositions(Vector3 _center, int _segments, float _radius)
	{
		Vector3[] positions = new Vector3[_segments + 1];
		for(int i = 0; i <= _segments; i++)
		{
			float angle = 2f * Mathf.PI * i / _segments;
			positions[i] = _center + new Vector3(Mathf.Cos(angle) * _radius, 0f, Mathf.Sin(angle) * _radius);
		}
		return positions;
	}
	#endregion

	#region Transform
	public static void reposLocalX(Transform _transform, float _x)
	{
		Vector3 pos = _transform.localPosition;
		pos.x = _x;
		_transform.localPosition = pos;
	}

	public static void reposLocalY(Transform _transform, float _y)
	{
		Vector3 pos = _transform.localPosition;
		pos.y = _y;
		_transform.localPosition = pos;
	}

	public static void reposLocalZ(Transform _transform, float _z)
	{
		Vector3 pos = _transform.localPosition;
		pos.z = _z;
		_transform.localPosition = pos;
	}

	public static void reposZ(Transform _transform, float _z)
	{
		Vector3 pos = _transform.position;
		pos.z = _z;
		_transform.position = pos;
	}

	public static void rescale(Transform _transform, Vector3 _scale)
	{
		_transform.localScale = _scale;
	}

	public static void rescaleY(Transform _transform, float _y)
	{
		Vector3 scale = _transform.localScale;
		scale.y = _y;
		_transform.localScale = scale;
	}

	public static Transform[] ToTransforms<T>(this T[] _components) where T : Component
	{
		Transform[] transforms = new Transform[_components.Length];
		for(int i = 0; i < _components.Length; i++)
		{
			transforms[i] = _components[i].transform;
		}
		return transforms;
	}
	#endregion

	#region Sprites
	public static void setColorA(this tk2dBaseSprite _sprite, float _alpha)
	{
		Color color = _sprite.color;
		color.a = _alpha;
		_sprite.color = color;
	}

	public static void SetAlpha(this UIWidget _widget, float _alpha)
	{
		_widget.alpha = _alpha;
	}

	public static void ChangeSprite(UISprite _sprite, string _spriteName)
	{
		_sprite.spriteName = _spriteName;
	}

	/// <summary>
	/// Shows or hides the sprite's object, so the sprite must sit on an object of its own.
	/// </summary>
	public static void SetActive(tk2dBaseSprite _sprite, bool _isActive)
	{
		_sprite.gameObject.SetActive(_isActive);
	}

	public static bool IsActive(tk2dBaseSprite _sprite)
	{
		return _sprite.gameObject.activeSelf;
	}

	/// <summary>
	/// The offset over the parent's sorting order that the sprite keeps while it follows its parent.
	/// </summary>
	public static void SetInheritSortingOrder(tk2dBaseSprite _sprite, int _order)
	{
		_sprite.inheritSortingOrder = _order;
	}

	public static void SetInitialSortingOrder(tk2dBaseSprite _sprite, int _order)
	{
		_sprite.SortingOrder = _order;
	}

	public static void rescaleX(tk2dBaseSprite _sprite, float _x)
	{
		Vector3 scale = _sprite.scale;
		scale.x = _x;
		_sprite.scale = scale;
	}

	/// <summary>
	/// The sprite's drawn size in world units: its scale, for a sprite of unit size.
	/// </summary>
	public static Vector2 SpriteSize(tk2dSprite _sprite)
	{
		return new Vector2(_sprite.scale.x, _sprite.scale.y);
	}

	/// <summary>
	/// The scale that gives a sprite of that size the width of one screen pixel, at that camera
	/// size and screen height; multiply by the pixels wanted.
	/// </summary>
	public static float SpriteSizeMultiplier(Vector2 _spriteSize, float _camOrthoSize, float _screenHeight)
	{
		return 2f * _camOrthoSize / _screenHeight / _spriteSize.x;
	}
	#endregion

	#region Animation
	/// <summary>
	/// Seconds of the named clip; 0 when the animator has no such clip.
	/// </summary>
	public static float ClipLength(this tk2dSpriteAnimator _animator, string _clipName)
	{
		tk2dSpriteAnimationClip clip = _animator.GetClipByName(_clipName);
		if(clip == null) return 0f;
		return Length(clip);
	}

	public static float ClipLength(tk2dAnimatedSprite _sprite, string _clipName)
	{
		return ClipLength(_sprite.Animator, _clipName);
	}

	public static float Length(tk2dSpriteAnimationClip _clip)
	{
		return _clip.frames.Length / _clip.fps;
	}

	public static bool ContainsAnim(tk2dSpriteAnimator _animator, string _clipName)
	{
		return !string.IsNullOrEmpty(_clipName) && _animator.GetClipByName(_clipName) != null;
	}

	public static bool ContainsAnim(tk2dAnimatedSprite _sprite, string _clipName)
	{
		return ContainsAnim(_sprite.Animator, _clipName);
	}

	/// <summary>
	/// Plays the clip unless it is the one playing already; callers that want a restart Stop first.
	/// </summary>
	public static void PlayOnce(tk2dSpriteAnimator _animator, string _clipName)
	{
		if(_animator.Playing && _animator.CurrentClip != null && _animator.CurrentClip.name == _clipName) return;
		_animator.Play(_clipName);
	}

	public static void PlayOnce(tk2dAnimatedSprite _sprite, string _clipName)
	{
		PlayOnce(_sprite.Animator, _clipName);
	}
	#endregion

	#region Lists
	public static void AddOnce<T>(BetterList<T> _list, T _item)
	{
		if(!_list.Contains(_item)) _list.Add(_item);
	}

	public static void AddOnce<T>(List<T> _list, T _item)
	{
		if(!_list.Contains(_item)) _list.Add(_item);
	}

	/// <summary>
	/// Removes the first copy of the item only.
	/// </summary>
	public static void RemoveOnce<T>(BetterList<T> _list, T _item)
	{
		_list.Remove(_item);
	}

	/// <summary>
	/// Appends every item, duplicates included.
	/// </summary>
	public static void AddRange<T>(BetterList<T> _list, IEnumerable<T> _items)
	{
		foreach(T item in _items)
		{
			_list.Add(item);
		}
	}

	public static void AddRangeQuick<T>(BetterList<T> _list, BetterList<T> _items)
	{
		for(int i = 0; i < _items.size; i++)
		{
			_list.Add(_items[i]);
		}
	}
	#endregion
}
