using UnityEngine;

/// <summary>
/// Game helpers: random rolls, units near a point, the device class and the unit purchases.
/// </summary>
public static class GOKHelper
{
	/// <summary>
	/// Device classes by screen height in pixels (landscape): up to 640, up to 750, and taller.
	/// </summary>
	public enum PhoneType
	{
		Phone640,
		Phone750,
		Phone768,
	}

	public static PhoneType GetAtlasPhoneType()
	{
		int height = Camera.main.pixelHeight;
		if(height <= 640) return PhoneType.Phone640;
		if(height <= 750) return PhoneType.Phone750;
		return PhoneType.Phone768;
	}

	#region Random
	/// <summary>
	/// True with that probability, from 0 (never) to 1 (always).
	/// </summary>
	public static bool TrueOrFalse(float _probability)
	{
		return Random.value < _probability;
	}

	public static int RandomRange(int _min, int _maxExclusive)
	{
		return Random.Range(_min, _maxExclusive);
	}

	public static void Shuffle<T>(BetterList<T> _list)
	{
		for(int i = _list.size - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T item = _list.buffer[i];
			_list.buffer[i] = _list.buffer[j];
			_list.buffer[j] = item;
		}
	}
	#endregion

	#region Nearby units
	public static EnemyController[] GetNearbyEnemies(float _radius, Vector3 _center)
	{
		return GetNearBy(EnemyController.GetActiveEnemies(), _radius, _center);
	}

	/// <summary>
	/// Living units, the summoner included.
	/// </summary>
	public static PlayerController[] GetNearByPlayers(float _radius, Vector3 _center)
	{
		return GetNearBy(PlayerController.EnabledPlayers, _radius, _center);
	}

	public static PlayerController[] GetNearByFollowers(float _radius, Vector3 _center)
	{
		return GetNearBy(PlayerController.EnabledFollowers, _radius, _center);
	}

	/// <summary>
	/// The members within the radius on the ground plane, in list order.
	/// </summary>
	private static T[] GetNearBy<T>(BetterList<T> _list, float _radius, Vector3 _center) where T : Component
	{
		BetterList<T> nearBy = new BetterList<T>();
		for(int i = 0; i < _list.size; i++)
		{
			if(Vector3.Distance(_list[i].transform.position.yZeroed(), _center.yZeroed()) <= _radius)
			{
				nearBy.Add(_list[i]);
			}
		}
		return nearBy.ToArray();
	}
	#endregion

	public const string FINGER_TAP_PATH = "Misc/Finger Tap";

	/// <summary>
	/// Places a "tap here" finger (Resources "Misc/Finger Tap") over the target; null when the
	/// asset is missing.
	/// </summary>
	public static GameObject ShowFingerTap(Transform _target)
	{
		GameObject prefab = Resources.Load(FINGER_TAP_PATH) as GameObject;
		if(prefab == null) return null;
		GameObject finger = Object.Instantiate(prefab, _target.position, Quaternion.identity) as GameObject;
		finger.transform.parent = _target;
		return finger;
	}

	#region Unit purchases
	/// <summary>
	/// Units with a store price and no coin price.
	/// </summary>
	public static bool IsOnlyPurchasableUnit(PlayerController.ClassType _classType)
	{
		GameData.UnitRecruit recruit = MainController.GetUnitRecruit(_classType);
		return recruit.price <= 0 && !string.IsNullOrEmpty(recruit.truePrice);
	}

	public static string GetUnitPurchaseId(PlayerController.ClassType _classType)
	{
		return "unit_" + _classType.ToString().ToLower();
	}

	public static string GetUnitPurchaseDisplayName(PlayerController.ClassType _classType)
	{
		return _classType.ToString();
	}

	/// <summary>
	/// " for $0.99?", with the coins still missing after it when withCoins.
	/// </summary>
	public static string GetPriceSentences(GameData.UnitRecruit _recruit, bool _withCoins)
	{
		LocalizationManager lm = LocalizationManager.Instance;
		string sentences = string.Format(lm.GetLocalizedText(" for {0}?"), _recruit.truePrice);
		if(_withCoins)
		{
			int missing = _recruit.price - BaseResourceManager.Instance.Coins;
			sentences += string.Format(lm.GetLocalizedText(" You are {0} coins short of the coin price."), missing);
		}
		return sentences;
	}
	#endregion
}
