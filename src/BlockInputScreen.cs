using UnityEngine;

/// <summary>
/// Full-screen collider that catches all taps while a dialog or store purchase is pending.
/// </summary>
public class BlockInputScreen : SwitchAtlasPanel
{
	public static BetterList<BlockInputScreen> blockInputScreens = new BetterList<BlockInputScreen>();

	public UISprite loadingIcon;

	public void Activate(bool _showLoading, AtlasType _atlas)
	{
		SwitchAtlas(_atlas);
		CachedBoxCollider.enabled = true;
		loadingIcon.enabled = _showLoading;
	}

	public void DeActivate()
	{
		CachedBoxCollider.enabled = false;
		loadingIcon.enabled = false;
	}

	protected void Awake()
	{
		blockInputScreens.Add(this);
		DeActivate();
	}

	protected void OnDestroy()
	{
		blockInputScreens.Remove(this);
	}
}
