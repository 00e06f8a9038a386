/*
 * Slides a score container between hideY and showY: it starts hidden and disabled, enabling it
 * resets the label to "0" and eases the container in, and disabling eases it back out.
 */
using UnityEngine;

public class UIScoreBoard : CachedTransformObject
{
	public float		showY;
	public float		hideY;
	public Transform	container;
	public UILabel		scoreLabel;
	
	public float		tweenSpeed = .5f;
	
	protected void Awake()
	{
		Helper.reposLocalY(container, hideY);
		
		enabled = false;
	}
	
	protected void OnDisable()
	{
		LeanTween.moveLocalY(container.gameObject, hideY, tweenSpeed).setEase(LeanTweenType.easeInBack);
	}
	
	protected void OnEnable()
	{
		container.gameObject.SetActive(false);
		container.gameObject.SetActive(true);
		
		scoreLabel.text = "0";
		LeanTween.moveLocalY(container.gameObject, showY, tweenSpeed).setEase(LeanTweenType.easeOutBack);
	}
}
