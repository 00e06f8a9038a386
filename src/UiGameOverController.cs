using UnityEngine;

/// <summary>
/// The game-over screen's text: the wave reached in endless mode, a plain defeat otherwise.
/// </summary>
public class UiGameOverController : MonoBehaviour
{
	public UILabel loseModeLabel;

	private static UiGameOverController gameOver;

	public static void SetLoseModeLabel()
	{
		LocalizationManager lm = LocalizationManager.Instance;
		EndlessModeHandler endless = EndlessModeHandler.Instance;
		if(endless != null && endless.enabled)
		{
			// Waves are counted from 0 inside the handler and shown from 1.
			gameOver.loseModeLabel.text = lm.GetLocalizedText("Waves survived: ") + (endless.WaveCount + 1);
		}
		else
		{
			gameOver.loseModeLabel.text = lm.GetLocalizedText("Defeated");
		}
	}

	protected void Awake()
	{
		gameOver = this;
	}
}
