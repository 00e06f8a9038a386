/*
 * Plays the defeat screen's pop-in animation through static Init and Close, which forward to the
 * instance stored in Awake, so Awake must run before either is called. Init hides the ribbon,
 * frame, portrait and scroll children, then pops the first three up from a shrunken scale to their
 * current scale. After 0.35 seconds it stretches the scrolls in and sets the lose-mode label.
 * Close cancels the tweens on this object and on each animated part.
 */
using UnityEngine;

public class UiDefeatedController : CachedTransformObject
{
	public UISprite		ribbon;
	public UISprite		portrait;
	public UISprite		frame;
	public Transform	scrolls;
	
	
	private static UiDefeatedController	uiDefeated;
	
	
	private UISprite[]		scrollsSprites;
	private UILabel[]		scrollsLabels;
	
	
	
	
	/// <summary>
	/// Turn on screen object animation
	/// </summary>
	public static void Init() {
		uiDefeated.ActualInit();
	}
	
	public static void Close() {
		uiDefeated.ActualClose();
	}
	
	private void ActualInit()
	{
		ribbon.alpha = 0f;
		portrait.alpha = 0f;
		frame.alpha = 0f;
		ChangeScrollsAlpha(0f);
		
		PopRibbon();
		PopFrame();
		PopPortrait();
		
		// The delayed call is tied to this object, so cancelling CachedGameObject in Close also
		// drops it if it has not fired.
		LeanTween.delayedCall(CachedGameObject, 0.35f, PopScrolls);
	}
	
	private void ActualClose()
	{
		LeanTween.cancel(CachedGameObject);
		LeanTween.cancel(ribbon.cachedGameObject);
		LeanTween.cancel(frame.cachedGameObject);
		LeanTween.cancel(portrait.cachedGameObject);
		LeanTween.cancel(scrolls.gameObject);
	}
	
	private void PopRibbon()
	{
		ribbon.alpha = 1f;
		
		// The current scale is the tween target; shrinking to half first and tweening back over
		// .25 seconds produces the pop.
		Vector3		scale = ribbon.cachedTransform.localScale;
		
		Helper.rescale(ribbon.cachedTransform, scale * .5f);
		
		LeanTween.scale(ribbon.cachedGameObject, scale, .25f, Instant.Hash(LeanTweenType.easeOutBack));
	}
	
	private void PopFrame()
	{
		frame.alpha = 1f;
		
		Vector3		scale = frame.cachedTransform.localScale;
		
		Helper.rescale(frame.cachedTransform, scale * .5f);
		
		LeanTween.scale(frame.cachedGameObject, scale, .25f, Instant.Hash(LeanTweenType.easeOutBack));
	}
	
	private void PopPortrait()
	{
		portrait.alpha = 1f;
		
		Vector3		scale = portrait.cachedTransform.localScale;
		
		// The portrait starts larger than the others, at 65 percent, and returns faster, over .2
		// seconds.
		Helper.rescale(portrait.cachedTransform, scale * .65f);
		
		LeanTween.scale(portrait.cachedGameObject, scale, .2f, Instant.Hash(LeanTweenType.easeOutBack));
	}
	
	private void PopScrolls()
	{
		ChangeScrollsAlpha(1f);
		
		Helper.rescaleY(scrolls, .8f);
		
		UiGameOverController.SetLoseModeLabel();
		
		// Starting from the .8 set above, one tween takes Y scale to 1.1 over .1 seconds and a
		// second brings it to 1 over .2 seconds.
		LeanTween.scaleY(scrolls.gameObject, 1.1f, .1f, Instant.Hash(LeanTweenType.easeOutBack));
		LeanTween.scaleY(scrolls.gameObject, 1f, .2f, Instant.Hash(LeanTweenType.easeOutBack, .1f));
	}
	
	private void ChangeScrollsAlpha(float _value)
	{
		// Child sprites and labels are fetched once, cached, and all set to the same alpha on
		// every call.
		if(scrollsSprites == null)
			scrollsSprites = scrolls.gameObject.GetComponentsInChildren<UISprite>();
		
		if(scrollsSprites != null) {
			foreach(UISprite sprite in scrollsSprites)
				sprite.alpha = _value;
		}
		
		if(scrollsLabels == null)
			scrollsLabels = scrolls.gameObject.GetComponentsInChildren<UILabel>();
		
		if(scrollsLabels != null) {
			foreach(UILabel label in scrollsLabels)
				label.alpha = _value;
		}
	}
	
	protected void Awake()
	{
		uiDefeated = this;
	}
}
