using UnityEngine;

/// <summary>
/// The battle info bar: the summoner's level and its level-up effect.
/// </summary>
public class UiInfoBarController : MonoBehaviour
{
	public UILabel levelLabel;
	public ParticleHandler levelUpParticle;

	private static UiInfoBarController infoBar;

	public static void EmitLevelUpEffect()
	{
		infoBar.levelUpParticle.Emit(true);
	}

	public static void ForceLevelRankChange(int _level)
	{
		infoBar.levelLabel.text = _level.ToString();
	}

	protected void Awake()
	{
		infoBar = this;
	}
}
