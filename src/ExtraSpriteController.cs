/*
 * Wraps one effect sprite on a character: a static or an animated tk2d sprite chosen by
 * spriteType, plus an optional array of animated sprites set directly. Awake fetches the matching
 * component, records its local position and hides it. Play shows the animated sprite and plays a
 * clip once through a coroutine, optionally hiding it when the clip's length has passed. Stop and
 * EnableSprites switch sprites directly, and the sorting-order methods forward to whichever
 * component spriteType selects.
 */
using UnityEngine;
using System.Collections;

public class ExtraSpriteController : MonoBehaviour 
{
    public SpriteType spriteType;
    public Type type;

    // Static
    private tk2dSprite sprite;
    // When target is PathAi/PlayerController
    private tk2dAnimatedSprite animatedSprite; 
    // When target is KidController
    public tk2dAnimatedSprite[] animatedSprites;

    public enum SpriteType
    {
        Static,
        Animated
    }

    public enum Type
    {
        MoveTarget_Arrow,
        MoveTarget_Circle,
        Heal_Effect,
        Hit_Effect,
        Disguise,
        Ailment_Icon,
        Upgradable,
        Summon_Slots,
        Poison_Sting,
        ChosenUI
    }

    private Vector3 placementPos;
    private Vector3 oriSpritePos;

    private GameObject _cachedGameObject;
    public GameObject CachedGameObject
    {
        get
        {
            if (_cachedGameObject == null)
            {
                _cachedGameObject = gameObject;
            }
            return _cachedGameObject;
        }
    }
    
    #region Public

    public void SetInheritSortingOrder(int _order)
    {
        // Only the component matching spriteType is fetched in Awake, and the other field stays
        // null.
        switch (spriteType)
        {
            case SpriteType.Static:
                Helper.SetInheritSortingOrder(sprite, _order);
                break;
            case SpriteType.Animated:
                Helper.SetInheritSortingOrder(animatedSprite, _order);
                break;
        }
    }

    public void SetInitialSortingOrder(int _order)
    {
        switch (spriteType)
        {
            case SpriteType.Static:
                Helper.SetInitialSortingOrder(sprite, _order);
                break;
            case SpriteType.Animated:
                Helper.SetInitialSortingOrder(animatedSprite, _order);
                break;
        }
    }

    public tk2dSprite GetSprite() 
    {
        return sprite;
    }

    public tk2dAnimatedSprite GetAnimatedSprite()
    {
        return animatedSprite;
    }

    public tk2dAnimatedSprite[] GetAnimatedSprites()
    {
        return animatedSprites;
    }

    public void Play(string _animName, bool _isFloor, bool _disableOnAnimEnd = false)
    {
        if (animatedSprite != null)
        {
            // Bug fixed when using same character with player
            if (_isFloor)
            {
                // Floor effects keep their x and y but sit at z 0. Other effects return to the
                // position recorded in Awake.
                Vector3 _oriPos = animatedSprite.transform.localPosition;
                _oriPos.z = 0;
                animatedSprite.transform.localPosition = _oriPos;
            }
            else
            {
                animatedSprite.transform.localPosition = oriSpritePos;
            }

            if (Helper.ContainsAnim(animatedSprite, _animName))
            {
                CachedGameObject.SetActive(true);
                Helper.SetActive(animatedSprite, true);
                // An earlier clip's wait is dropped, so it cannot hide this one partway through.
                StopAllCoroutines();
                StartCoroutine(PlayAnim(_animName, _disableOnAnimEnd));
            }
            else if (_disableOnAnimEnd)
            {
                Helper.SetActive(animatedSprite, false);
            }
        }
    }

    public bool IsPlaying()
    {
        // Reports whether the sprite is shown, not whether a clip is running. After a clip ends
        // without the hide option, this stays true.
        if (animatedSprite != null && Helper.IsActive(animatedSprite))
        {
            return true;
        }
        return false;
    }

    public void Stop()
    {
        if (animatedSprite != null && Helper.IsActive(animatedSprite))
        {
            // A pending PlayAnim wait keeps running. When it ends with the hide option, it only
            // hides the sprite again.
            Helper.SetActive(animatedSprite, false);
        }
    }
    
    // Spawn helper
    public void EnableSprites(bool _isEnable)
    {
        if (sprite != null)
        {
            Helper.SetActive(sprite, _isEnable);
        }
        if (animatedSprite != null)
        {
            Helper.SetActive(animatedSprite, _isEnable);
        }
        if (animatedSprites != null)
        {
            // Every array member is also made pixel perfect, whether it is being enabled or
            // disabled.
            for (int i = 0; i < animatedSprites.Length; i++)
            {
                Helper.SetActive(animatedSprites[i], _isEnable);
                animatedSprites[i].MakePixelPerfect();
            }
        } 
    }

    #endregion



    private IEnumerator PlayAnim(string _animName, bool _disableOnAnimEnd)
    {
        Helper.PlayOnce(animatedSprite, _animName);
        // The wait equals one full run of the clip, so the hide lands when a single play would
        // finish.
        yield return new WaitForSeconds(Helper.ClipLength(animatedSprite, _animName));
        
        if (_disableOnAnimEnd)
        {
            Helper.SetActive(animatedSprite, false);
        }
    }

    #region Unity Function

    protected void Awake()
    {
        switch (spriteType)
        {
            case SpriteType.Static:
                // Sprites begin hidden, and their starting local position is kept for Play to
                // restore.
                sprite = GetComponent<tk2dSprite>();
                if (sprite != null)
                {
                    oriSpritePos = sprite.transform.localPosition;
                    Helper.SetActive(sprite, false);
                }
                break;
            case SpriteType.Animated:
                animatedSprite = GetComponent<tk2dAnimatedSprite>();
                if (animatedSprite != null)
                {
                    oriSpritePos = animatedSprite.transform.localPosition;
                    Helper.SetActive(animatedSprite, false);
                }
                break;
        }
    }

    #endregion
}
