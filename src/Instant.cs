using UnityEngine;
using System.Collections;

/// <summary>
/// Screen facts of the running game and the option tables LeanTween's Hashtable calls take.
/// </summary>
public static class Instant
{
	/// <summary>
	/// HD assets are in use on screens taller than 768 pixels; their sprite scales double.
	/// </summary>
	public static bool IsHD
	{
		get { return Camera.main.pixelHeight > 768; }
	}

	public static float CamOrthoSize
	{
		get { return Camera.main.orthographicSize; }
	}

	/// <summary>
	/// Where preloaded assets wait, out of sight.
	/// </summary>
	public static Vector3 AssetHidePos
	{
		get { return new Vector3(10000f, 0f, 10000f); }
	}

	/// <summary>
	/// A new seed on each read, from the clock.
	/// </summary>
	public static int RandomSeed
	{
		get { return System.Environment.TickCount; }
	}

	#region LeanTween options
	public static Hashtable Hash()
	{
		return new Hashtable();
	}

	/// <summary>
	/// The method is called by name on the target when the tween ends.
	/// </summary>
	public static Hashtable Hash(string _onComplete, GameObject _onCompleteTarget)
	{
		Hashtable hash = new Hashtable();
		hash.Add("onComplete", _onComplete);
		hash.Add("onCompleteTarget", _onCompleteTarget);
		return hash;
	}

	/// <summary>
	/// pingPong loops until the tween is cancelled; any other type is the ease.
	/// </summary>
	public static Hashtable Hash(LeanTweenType _ease)
	{
		return AddEase(new Hashtable(), _ease);
	}

	public static Hashtable Hash(LeanTweenType _ease, float _delay)
	{
		Hashtable hash = Hash(_ease);
		hash.Add("delay", _delay);
		return hash;
	}

	public static Hashtable Hash(LeanTweenType _ease, float _delay, string _onComplete, GameObject _onCompleteTarget)
	{
		Hashtable hash = AddEase(Hash(_onComplete, _onCompleteTarget), _ease);
		hash.Add("delay", _delay);
		return hash;
	}

	/// <summary>
	/// Alternating keys and values.
	/// </summary>
	public static Hashtable Hash(params object[] _keysAndValues)
	{
		Hashtable hash = new Hashtable();
		for(int i = 0; i < _keysAndValues.Length; i += 2)
		{
			hash.Add(_keysAndValues[i], _keysAndValues[i + 1]);
		}
		return hash;
	}

	/// <summary>
	/// The EST tables run on unscaled time, so the tween goes on while the game is paused.
	/// </summary>
	public static Hashtable HashEST(string _onComplete, GameObject _onCompleteTarget)
	{
		Hashtable hash = Hash(_onComplete, _onCompleteTarget);
		hash.Add("useEstimatedTime", true);
		return hash;
	}

	public static Hashtable HashEST(LeanTweenType _ease, string _onComplete, GameObject _onCompleteTarget)
	{
		return AddEase(HashEST(_onComplete, _onCompleteTarget), _ease);
	}

	private static Hashtable AddEase(Hashtable _hash, LeanTweenType _ease)
	{
		if(_ease == LeanTweenType.pingPong)
		{
			_hash.Add("loopType", _ease);
			_hash.Add("repeat", -1);
		}
		else
		{
			_hash.Add("ease", _ease);
		}
		return _hash;
	}
	#endregion
}
