using UnityEngine;

/// <summary>
/// A trap plant a troll leaves behind; its sprite stays hidden until the plant is activated.
/// </summary>
public class TrollTrapController : CachedTransformObject
{
	/// <summary>
	/// Enabled trap plants.
	/// </summary>
	public static BetterList<TrollTrapController> ActiveTraps		= new BetterList<TrollTrapController>();

	public tk2dBaseSprite					sprite;

	bool									isActivated;
	/// <summary>
	/// Setting it shows or hides the plant.
	/// </summary>
	public bool IsActivated
	{
		get { return isActivated; }
		set
		{
			isActivated						= value;
			Helper.SetActive(sprite, value);
		}
	}

	//	MonoBehaviour's functions
	protected void Awake()
	{
		IsActivated							= false;
	}

	protected void OnEnable()
	{
		ActiveTraps.Add(this);
	}

	protected void OnDisable()
	{
		ActiveTraps.Remove(this);
	}
}
