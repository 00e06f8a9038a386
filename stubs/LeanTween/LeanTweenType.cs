// Stand-in for the LeanTween library: LeanTweenType, the ease and loop types, in the library's member order.
/// <summary>
/// The order is kept so that serialized values keep their meaning. The stand-in plays the types
/// the game uses: linear (and notUsed, meaning no ease chosen), easeInQuad, easeOutQuad,
/// easeInQuint, easeOutQuint, easeInBack, easeOutBack and punch as eases, animationCurve through
/// an AnimationCurve given as "ease", and pingPong as a loop type. Other eases are refused.
/// </summary>
public enum LeanTweenType
{
	notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
	easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
	easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
	easeInCirc, easeOutCirc, easeInOutCirc, easeInBounce, easeOutBounce, easeInOutBounce,
	easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic,
	easeSpring, easeShake, punch, once, clamp, pingPong, animationCurve
}
