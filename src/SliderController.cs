/*
 * Displays an integer value against a maximum in one of two ways: as a tk2d foreground bar over a
 * background, or as a row of sprites lit in proportion to the value. Awake sizes both bar sprites
 * and sets the foreground to full length. UpdateSlider then sets a target fraction, and for Bar
 * sliders Update tweens the foreground width toward it frame by frame, raising onSlided and
 * disabling the component when it arrives. The component's enabled flag also serves as the tween's
 * run switch, so EnableSlider, UpdateSlider and Update all toggle it. Optional blinking below a
 * quarter of the maximum runs through LeanTween alpha ping-pongs.
 */
using UnityEngine;

public class SliderController : CachedTransformObject
{
	public enum SliderType
	{
		Bar,
		SpriteList
	}
	
	public delegate void OnSlided();
    public event OnSlided onSlided;
	
	public SliderType sliderType;
	
    public tk2dSprite background;
    public tk2dSprite foreground;
    public tk2dSprite[] valueListSprite;

    Vector3 foregroundPos;
	
	/// <summary>
	/// Fixed 0.25 used with CameraOrthoSize to turn foreground width into the x shift in
	/// ChangeForegroundLength and RescaleBarSliderX.
	/// </summary>
	public float offset
	{
		get
		{
			return 0.25f;
		}
	}

    public const float _cameraOrthoSize = 96f;
    /// <summary>
    /// Returns 96, or 192 on HD. Because Awake also doubles the sprite scale on HD, the ratio
    /// scale.x / CameraOrthoSize stays at 1920 / 96 = 20 on both.
    /// </summary>
    public float CameraOrthoSize
    {
        get
        {
            if (Instant.IsHD) return _cameraOrthoSize * 2f;
            return _cameraOrthoSize;
        }
    }

    /// <summary>
    /// Hides the slider sprites (alpha 0) or shows them (alpha 1), and turns the per-frame tween
    /// off or on with them.
    /// </summary>
    public void EnableSlider(bool _isEnable)
    {
        float alpha = 0f;
        if (_isEnable) alpha = 1f;

        ChangeSliderAlpha(alpha);
        enabled = _isEnable;
    }

    public void ChangeSliderAlpha(float _alpha)
    {
        switch (sliderType)
        {
            case SliderType.Bar:
                if (background.color.a != _alpha) background.setColorA(_alpha);
                if (foreground.color.a != _alpha) foreground.setColorA(_alpha);
                break;

            case SliderType.SpriteList:
                if (valueListSprite != null)
                {
                    foreach (tk2dSprite spr in valueListSprite)
                    {
                        if (spr.color.a != _alpha) spr.setColorA(_alpha);
                    }
                }
                break;
        }
    }
	
    /// <summary>
    /// Tween state: the current and target fractions of full width, and the signed distance between
    /// them, which is set when a tween starts.
    /// </summary>
    float currentSliderValue;
    float nextSliderValue;
    /// <summary>
    /// Update advances by tweenSpeed times the whole distance per second, so every tween takes
    /// about 0.2 s whatever its length. For example, going from 1.0 to 0.4 moves at -3 per second.
    /// </summary>
    const float tweenSpeed = 5f;
    float tweenDirection;
	
    int maxValue;
	[HideInInspector]
	public bool disableOnValueHitZero;
    [HideInInspector]
    public bool canBlinkSlider;

    /// <summary>
    /// With _max of zero the float division gives infinity or NaN; the Bar case clamps it, and the
    /// SpriteList case clamps the number of sprites it lights.
    /// </summary>
    public void UpdateSlider(int _cur, int _max)
    {
        // Turning the component on is what lets Update run the tween.
        enabled = true;
		
        float curPercent = (float)_cur / (float)_max;

        switch (sliderType)
        {
            case SliderType.Bar:
                if (maxValue != _max) maxValue = _max;

                curPercent = Mathf.Clamp01(curPercent);

                // A new tween starts only when the target width differs from the current width;
                // otherwise a full value hides the bar and stops the tween.
                float fgScaleX = background.scale.x * curPercent;
                if (foreground.scale.x != fgScaleX)
                {
                    // The start value is read back from the foreground's actual width, so a tween
                    // interrupted midway continues from where the bar currently is.
                    currentSliderValue = SliderValue;
                    nextSliderValue = curPercent;
                    tweenDirection = nextSliderValue - currentSliderValue;
                }
                else
                {
                    if (_cur >= _max)
                    {
                        EnableForegroundAndBackground(false);
                        enabled = false;
                    }
                }

                // For example, 20 of 100 gives 0.2 and blinks. Both 25 of 100 and 0 of 100 stop
                // blinking.
                if (curPercent < 0.25f && _cur > 0)
                    BlinkSliderBar();
                else
                    BlinkSliderBar(false);

                break;

            case SliderType.SpriteList:
                if (valueListSprite != null)
                {
                    foreach (tk2dSprite sprite in valueListSprite)
                    {
                        // All sprites are turned off first, so lowering the value also darkens the
                        // ones past the new count.
                        Helper.SetActive(sprite, false);
                    }

                    // Lights the value's share of the list; e.g. 3 of 5 lights 3 of 5 sprites.
                    int indexCount = Mathf.Clamp((int)(curPercent * valueListSprite.Length), 0, valueListSprite.Length);
                    if (indexCount > 0)
                    {
                        for (int kk = 0; kk < indexCount; kk++)
                        {
                            tk2dSprite spr = valueListSprite[kk];
                            Helper.SetActive(spr, true);
                        }
                    }
                }
                break;
        }
    }
	
	/// <summary>
	/// Foreground width as a fraction of background width; it is 1 when the bar is full.
	/// </summary>
	float SliderValue
	{
		get
		{
			return foreground.scale.x / background.scale.x;
		}
	}
	
	/// <summary>
	/// Each frame shows the bar, steps the value and redraws it. The sign of tweenDirection picks
	/// which Int100 comparison counts as arrival, so passing the target in either direction ends
	/// the tween. On arrival onSlided fires and the component disables itself.
	/// </summary>
	protected void Update()
	{
		if (!enabled) return;
		
        EnableForegroundAndBackground(true);
        currentSliderValue += Time.deltaTime * tweenSpeed * tweenDirection;
        ChangeForegroundLength(currentSliderValue);
		
		if (tweenDirection >= 0)
		{
			if (Helper.Int100(currentSliderValue) >= Helper.Int100(nextSliderValue))
			{
                if (onSlided != null) onSlided();
				enabled = false;
			}
		}
		else
		{
			if (Helper.Int100(currentSliderValue) <= Helper.Int100(nextSliderValue))
			{
                if (onSlided != null) onSlided();
				enabled = false;
			}
		}
	}

    /// <summary>
    /// Puts the foreground back at full width with x at 0 (foregroundPos.x plus its full shift). It
    /// also sets the tween state to a finished full value and hides both bar sprites.
    /// </summary>
    public void ResetForegroundLength()
    {
        currentSliderValue = 1f;
        maxValue = 0;
        tweenDirection = 1f;
        Helper.rescaleX(foreground, background.scale.x * 1);
        Helper.reposLocalX(foreground.transform, foregroundPos.x + (foreground.scale.x / CameraOrthoSize * offset) - offset);

        EnableForegroundAndBackground(false);
    }

    public void EnableForegroundAndBackground(bool _isEnable)
    {
        if (Helper.IsActive(background) != _isEnable) Helper.SetActive(background, _isEnable);
        if (Helper.IsActive(foreground) != _isEnable) Helper.SetActive(foreground, _isEnable);
    }

    /// <summary>
    /// Scales both widths alike, then stores the foreground's base position. With the non-HD width
    /// of 1920, 1920 / 96 * 0.25 = 5, so foregroundPos.x = -5 + 0.25 = -4.75.
    /// </summary>
    void RescaleBarSliderX(float _scaleMultiplier)
    {
        Vector3 tempScale = background.scale;
        tempScale.x *= _scaleMultiplier;
        background.scale = tempScale;
        foreground.scale = tempScale;

        foregroundPos = background.transform.localPosition;
        foregroundPos.x = -(background.scale.x / CameraOrthoSize * offset) + offset;
        foreground.transform.localPosition = foregroundPos;

        ChangeForegroundLength(1);
    }

    /// <summary>
    /// Width follows the clamped fraction and x follows the width. At 0.5 on non-HD the width is
    /// 960 and the shift is 960 / 96 * 0.25 = 2.5, so x = -4.75 + 2.5 - 0.25 = -2.5. At 1.0, x is
    /// 0.
    /// </summary>
    void ChangeForegroundLength(float _value)
    {
        _value = Helper.Clamp(_value, 0f, 1f);
        Helper.rescaleX(foreground, background.scale.x * _value);
        Helper.reposLocalX(foreground.transform, foregroundPos.x + (foreground.scale.x / CameraOrthoSize * offset) - offset);
    }

    int bgTweenId = -1;
    int fgTweenId = -1;
    /// <summary>
    /// Returns at once while blinking is off, including for a stop request, so alpha is not
    /// restored then. Starting is skipped while the background already has any LeanTween running.
    /// The stored ids let the stop branch cancel just these two tweens before restoring full alpha.
    /// </summary>
    void BlinkSliderBar(bool _isBlink = true)
    {
        if (!canBlinkSlider) return;
        float alphaFrom = 0.2f;
        float time = 0.5f;
        if (_isBlink)
        {
            if (!LeanTween.isTweening(background.CachedGameObject))
            {
                // Alpha swings between 1 and 0.2 in ping-pong mode with a 0.5 s time.
                bgTweenId = LeanTween.value(background.CachedGameObject, background.setColorA, 1f, alphaFrom, time, Instant.Hash(LeanTweenType.pingPong));
                fgTweenId = LeanTween.value(foreground.CachedGameObject, foreground.setColorA, 1f, alphaFrom, time, Instant.Hash(LeanTweenType.pingPong));
            }
        }
        else
        {
            if (bgTweenId >= 0) LeanTween.cancel(background.CachedGameObject, bgTweenId);
            if (fgTweenId >= 0) LeanTween.cancel(foreground.CachedGameObject, fgTweenId);

            background.setColorA(1f);
            foreground.setColorA(1f);

            bgTweenId = -1;
            fgTweenId = -1;
        }
    }

	protected void Awake()
	{
		// Both bar sprites start at 1920 by 192 (z 96), doubled on HD, before the type-specific
		// setup runs.
		Vector3 scale = new Vector3(1920, 192, _cameraOrthoSize);
        background.scale = scale;
        foreground.scale = scale;
		if (Instant.IsHD)
		{
			background.scale *= 2f;
			foreground.scale *= 2f;
		}
		
		switch (sliderType)
		{
			case SliderType.Bar:
				RescaleBarSliderX(1);
				break;
			
			case SliderType.SpriteList:
				if (valueListSprite != null)
				{
					foreach (tk2dSprite sprite in valueListSprite)
					{
						Helper.SetActive(sprite, false);
					}
				}
				break;
		}
		
        // The foreground draws one sorting step above the background within the parent's order.
        // Blinking stays off unless it is enabled after Awake.
        background.inheritSortingOrder = 0;
        background.followParentSortingOrder = true;
        foreground.inheritSortingOrder = 1;
        foreground.followParentSortingOrder = true;
        disableOnValueHitZero = true;
        canBlinkSlider = false;
	}
}
