/*
 * Drives the single end-point marker of a path, made of a circle sprite and a target sprite. Awake
 * stores the instance statically and finds both children. Init places the marker on a path point,
 * plays its bounce and sets its starting alpha. Changes to OnJor then fade the marker in or out,
 * and Reveal unhides a marker whose point names the given trigger.
 */
using UnityEngine;

public class EndPointController : CachedTransformObject
{
    public const float fadeTime = 1f;
    public float tweenHeight = 1.25f;
    private bool hidden;

    private tk2dSpriteAnimator circleAnim;
    private tk2dSpriteAnimator targetAnim;

    private PathPoint pointData;
    private float oriPointZ;

    private bool _onJor;
    /// <summary>
    /// Fades run only when the value actually changes. For an unplaced or still-hidden marker, the
    /// flag is stored without fading.
    /// </summary>
    public static bool OnJor { 
        get { return endPoint._onJor; }
        set {
            if (endPoint != null && endPoint._onJor != value)
            {
                endPoint._onJor = value;

                if (endPoint.pointData == null || endPoint.hidden)
                {
                    return;
                }

                if (endPoint._onJor)
                {
                    endPoint.FadeInEndPoint();
                }
                else
                {
                    endPoint.FadeOutEndPoint();
                }
            }
        }
    }

    public static void Init(PathPoint _point)
    {
        if (endPoint != null)
        {
            endPoint.pointData = _point;
            endPoint.hidden = !string.IsNullOrEmpty(_point.revealTrigger);
            endPoint.TweenTarget();
            endPoint.CachedTransform.position = _point.position;
            // Starts equal to hidden, so a hidden marker already has the flag true, and Reveal can
            // fade it in straight away.
            endPoint._onJor = endPoint.hidden;

            if (endPoint.hidden)
            {
                // Sprite to be fade out if hide
                endPoint.circleAnim.Sprite.setColorA(0);
                endPoint.targetAnim.Sprite.setColorA(0);
            }
            else
            {
                endPoint.circleAnim.Sprite.setColorA(1);
                endPoint.targetAnim.Sprite.setColorA(1);
            }
        }
    }

    public static void Reveal(string _triggerName)
    {
        // hidden is only true when revealTrigger is non-empty, so Equals is always called on a
        // real string here.
        if (endPoint.hidden && endPoint.pointData != null && 
            endPoint.pointData.revealTrigger.Equals(_triggerName))
        {
            endPoint.hidden = false;
            if (OnJor)
            {
                // The flag is cleared first because the setter ignores an unchanged value. Setting
                // it back to true then runs the fade-in.
                endPoint._onJor = false;
                OnJor = true;
            }
        }
    }

    #region Helper

    private static EndPointController endPoint;

    protected void Awake()
    {
        endPoint = this;

        Transform _circle = CachedTransform.FindChild("Circle");
        circleAnim = _circle.GetComponent<tk2dSpriteAnimator>();
        Transform _target = CachedTransform.FindChild("Target");
        targetAnim = _target.GetComponent<tk2dSpriteAnimator>();
        oriPointZ = targetAnim.transform.localPosition.z;
    }

    private void FadeInEndPoint()
    {
        LeanTween.value(CachedGameObject, circleAnim.Sprite.setColorA, 0, 1, EndPointController.fadeTime);
        LeanTween.value(CachedGameObject, targetAnim.Sprite.setColorA, 0, 1, EndPointController.fadeTime);
    }

    private void FadeOutEndPoint()
    {
        LeanTween.value(CachedGameObject, circleAnim.Sprite.setColorA, 1, 0, EndPointController.fadeTime);
        LeanTween.value(CachedGameObject, targetAnim.Sprite.setColorA, 1, 0, EndPointController.fadeTime);
    }

    private void TweenTarget()
    {
        Helper.PlayOnce(targetAnim, "End Target");
        Helper.PlayOnce(circleAnim, "End Circle");

        // Each leg of the bounce lasts half the circle clip: a 0.8 s clip gives a 0.4 s rise
        // easing out and a 0.4 s return easing in to oriPointZ.
        float _halfTime = Helper.ClipLength(circleAnim, "End Circle") / 2;

        // Dropping any tweens still running on the target keeps a repeated Init from stacking
        // bounces on it.
        LeanTween.cancel(targetAnim.gameObject);
        LeanTween.moveLocalZ(targetAnim.gameObject, oriPointZ + tweenHeight, _halfTime, Instant.Hash(LeanTweenType.easeOutQuint));
        LeanTween.moveLocalZ(targetAnim.gameObject, oriPointZ, _halfTime, Instant.Hash(LeanTweenType.easeInQuint, _halfTime, "TweenTarget", CachedGameObject));
    }

    #endregion  
}
