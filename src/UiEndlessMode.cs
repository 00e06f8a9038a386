/*
 * Drives the endless-mode HUD: enabling it shows the score board, and disabling it hides both the
 * board and the wave label. Scores are either set directly or counted toward a target by a value
 * tween whose callback rounds and writes each number. A new tween cancels the previous one and
 * continues from the last shown value.
 */
using UnityEngine;

public class UiEndlessMode : Singleton<UiEndlessMode>
{
	public UIScoreBoard			uiScoreBoard;
	public UILabel				waveCount;

	public float				scoreTweenPerUnit = .01f;
	public bool					showWaveCount;
	
	/// <summary>
	/// Holds the running tween's uniqueId so the next call can cancel it; -1 until the first tween.
	/// </summary>
	private int					scoreTween = -1;
	private int					curScore;
	private int					nextScore;
	
	
	/// <summary>
	/// Sets only the text and leaves curScore unchanged, so a later tween starts from the last
	/// tweened value.
	/// </summary>
	public void UpdateScore(int _score)
	{
		uiScoreBoard.scoreLabel.text = _score.ToString();
	}
	
	private void UpdateScore(float _score)
	{
		curScore = Mathf.RoundToInt(_score);
		uiScoreBoard.scoreLabel.text = curScore.ToString();
	}
	
	public void UpdateScoreWithTween(int _score)
	{
		LeanTween.cancel(CachedGameObject, scoreTween);
		
		nextScore = _score;
		
		// Duration scales with the gap either way, e.g. 0 to 500 at .01 per unit takes 5 seconds.
		float	time = Mathf.Abs(nextScore - curScore) * scoreTweenPerUnit;
		
		scoreTween = LeanTween.value(CachedGameObject, UpdateScore,
				(float)curScore, (float)nextScore, time).uniqueId;
	}
	
	public void UpdateWaveCount(int _count)
	{
		if(!showWaveCount)
			return;
		
		if(!waveCount.enabled)
			waveCount.enabled = true;
		
		string	suffix = string.Empty;
		
		string countText = _count.ToString();
		int lastTwo = _count % 100;
		// Endings 11 to 13 take "th" before the last-digit check: 12 gives "12th", 22 gives
		// "22nd", 113 gives "113th".
		if(lastTwo >= 11 && lastTwo <= 13)
			suffix = "th";
		else
		switch(countText[countText.Length-1].ToString())
		{
			case "1" :
				suffix = "st";
				break;
			case "2" :
				suffix = "nd";
				break;
			case "3" :
				suffix = "rd";
				break;
			default :
				suffix = "th";
				break;
		}
		
		string waveWord = " Wave";
		// A count of 1 gives "1st Wave"; 3 gives "3rd Waves".
		if(_count > 1) waveWord = " Waves";
		
		waveCount.text = _count + suffix + waveWord;
	}
	
	protected void Awake()
	{
		enabled = false;
	}

	protected void OnDisable()
	{
		uiScoreBoard.enabled = false;
		waveCount.enabled = false;
	}
	
	protected void OnEnable()
	{
		uiScoreBoard.enabled = true;
	}
}
