/*
 * Runs a heal skill: the static StartAim and StopAim show or hide an aiming animation, and the
 * static Heal moves the single registered instance to a position and starts a coroutine that plays
 * a summon animation and then heals in repeated ticks. While that coroutine runs, Update gathers
 * enabled players and ghost followers inside an ellipse around the effect into a target list,
 * lending each target pooled one-shot and looping sprites, and drops targets that leave the
 * ellipse. Each tick raises every listed target's health by HealEffect. Disabling the component
 * returns the pooled sprites, stops coroutines, raises onRegen for ghost targets and empties the
 * list.
 */
using UnityEngine;
using System.Collections;
 
public class HealController : CachedTransformObject 
{
    /// <summary>
    /// One entry per unit in range, holding the pool sprites lent to it; isGhostOnHeal records the
    /// unit's ghost state when it entered and is read again in OnDisable.
    /// </summary>
    public class HealTarget
    {
        public PlayerController target;
        public tk2dSpriteAnimator healAffected;
        public tk2dSpriteAnimator healAffectedLoop;
        public bool isGhostOnHeal;
    }
    
	public tk2dSpriteAnimator _healEffectAnim;
    /// <summary>
    /// AcquireHealTargets adds at most one entry per PlayerController, since it checks
    /// HasHealTarget first; entries leave when their unit goes out of range or when the component
    /// is disabled.
    /// </summary>
    private BetterList<HealTarget> healTargets = new BetterList<HealTarget>();
    public Transform healAffectedParent;
    public Transform healAffectedLoopParent;
    private tk2dSpriteAnimator[] _healAffected;
    private tk2dSpriteAnimator[] _healAffectedLoop;
    private Skill _healSkill;
    private int _healEffect;
    /// <summary>
    /// The instance every static method acts on; Awake assigns it, so the static methods do nothing
    /// before then.
    /// </summary>
    private static HealController healController;
    private bool isActivated = false;
    /// <summary>
    /// Health added per upgrade level, e.g. a base effect of 10 with level 3 as the highest active
    /// upgrade gives 10 + 4 * 3 = 22.
    /// </summary>
    public int healEffectUpgradeAddition = 4;
    
    /// <summary>
    /// Frame of the loop clip at which each tick heals; a value at or past the clip's frame count
    /// heals at the clip's end instead.
    /// </summary>
    public int frameToHeal = 5;
    
    /// <summary>
    /// Finds the "Heal Effect" child on first use; if it is missing, the field stays null and the
    /// search repeats on the next read.
    /// </summary>
    private static tk2dSpriteAnimator HealEffectAnim
    {
        get
        {
            if(healController._healEffectAnim == null)
            {
                Transform _healEffect = healController.CachedTransform.FindChild("Heal Effect");
                if(_healEffect != null)
                    healController._healEffectAnim = _healEffect.GetComponent<tk2dSpriteAnimator>();
            }
            return healController._healEffectAnim;
        }
    }
    
    /// <summary>
    /// Filled once from healAffectedParent's children and reused as a pool; sprites are borrowed by
    /// activating them and returned in OnDisable.
    /// </summary>
    private tk2dSpriteAnimator[] healAffected
    {
        get
        {
            if(_healAffected == null)
            {
                _healAffected = healAffectedParent.GetComponentsInChildren<tk2dSpriteAnimator>();
            }
            return _healAffected;
        }
    }
    
    private tk2dSpriteAnimator[] healAffectedLoop
    {
        get
        {
            if(_healAffectedLoop == null)
            {
                _healAffectedLoop = healAffectedLoopParent.GetComponentsInChildren<tk2dSpriteAnimator>();
            }
            return _healAffectedLoop;
        }
    }
    
    private Skill HealSkill
    {
        get
        {
            if(_healSkill == null)
            {
                _healSkill = SummonerController.GetSkillByType(Skill.Type.Heal);
            }
            return _healSkill;
        }
    }
    
    /// <summary>
    /// Computed only while the cached value is 0 or less, so the upgrade bonus is fixed after the
    /// first positive result.
    /// </summary>
    public int HealEffect
    {
        get
        {
            if(_healEffect <= 0)
            {
                _healEffect = (int)HealSkill.effect;
                int _maxLevel = GameController.MaxUpgradeLevelCH;
                // Tries levels from highest to lowest (for a maximum of 5: 5, 4, 3, 2, 1) and
                // keeps the first activated one; with none active the base effect stands.
                for(int i = 0; i < _maxLevel; i++)
                {
                    int _level = _maxLevel - i;
                    // Enum.Parse throws if no "SKILLA_" member exists for the level.
                    UpgradeFacilityManager.UpgradeItem _item = (UpgradeFacilityManager.UpgradeItem)System.Enum.Parse(typeof(UpgradeFacilityManager.UpgradeItem), "SKILLA_" + _level);
                    if(Singleton<UpgradeFacilityManager>.Instance.IsUpgradeActivated(_item))
                    {
                        _healEffect = (int)HealSkill.effect +
                            (healEffectUpgradeAddition * _level);
                        break;
                    }
                }
            }
            return _healEffect;
        }
    }
    
	/// <summary>
	/// Raised from OnDisable with a count of 1 for each target that was a ghost when it entered the
	/// list.
	/// </summary>
	public static event OnRegen onRegen;
    public delegate void OnRegen (int _unitHealed);
    
    public static void AddAsset()
    {
        SceneInfoController.AddGameAssets(new SceneInfoData.GameAsset{name = "Heal", path = "Skill/", position = Instant.AssetHidePos});
    }

    /// <summary>
    /// Enabling the component here does not heal, because Update returns early until
    /// ActivateHealEffect sets isActivated.
    /// </summary>
    public static void StartAim(Vector3 _pos)
    {
        if(healController != null)
        {
            if(!healController.enabled)
                healController.enabled = true;
            if(!Helper.IsActive(HealEffectAnim.Sprite))
                Helper.SetActive(HealEffectAnim.Sprite, true);
            Color _color = HealEffectAnim.Sprite.color;
            _color.a = 1f;
            HealEffectAnim.Sprite.color = _color;
            Helper.PlayOnce(HealEffectAnim, "Heal Aim");
            // Flattens the aim marker onto the ground plane; Heal does not flatten its position
            // this way.
            _pos.y = 0;
            healController.CachedTransform.position = _pos;
        }
    }
    
    public static void StopAim()
    {
        if(healController != null)
        {
            // Setting enabled to false runs OnDisable, which resets the pools and stops any
            // running coroutine.
            healController.enabled = false;
            if(Helper.IsActive(HealEffectAnim.Sprite))
                Helper.SetActive(HealEffectAnim.Sprite, false);
        }
    }
    
    /// <summary>
    /// Start skill effect and handle all unit regeneration including ghost
    /// </summary>
    public static void Heal(Vector3 _pos)
    {
        if(healController != null)
        {
            healController.enabled = true;
            healController.CachedTransform.position = _pos;
            // The coroutine is owned by the instance, so it stops if the component is disabled.
            healController.StartCoroutine(healController.ActivateHealEffect());
        }
    }
    
    /// <summary>
    /// Plays "Heal Summon", heals once when it ends, heals once per whole loop clip that fits in
    /// the skill's active time, then fades everything out over one second.
    /// </summary>
    public IEnumerator ActivateHealEffect()
    {
        isActivated = true;
        MainController.PlayAudio_SoundEffect(GameController.AudioMaker_Skill("Summoner", "Regen"));
        Color _color = HealEffectAnim.Sprite.color;
        _color.a = 1f;
        HealEffectAnim.Sprite.color = _color;
        
        Helper.SetActive(HealEffectAnim.Sprite, true);
        Helper.PlayOnce(HealEffectAnim, "Heal Summon");
        yield return new WaitForSeconds(Helper.ClipLength(HealEffectAnim, "Heal Summon"));
        Heal();
        // E.g. stayActiveTime 5 with a 1.2 s loop clip gives floor(4.17) = 4 loops, so five heals
        // in total counting the one after the summon.
        int _healCount = Mathf.FloorToInt(HealSkill.stayActiveTime / 
             Helper.ClipLength(HealEffectAnim, "Heal Summon Loop"));
        while(_healCount > 0)
        {
            Helper.PlayOnce(HealEffectAnim, "Heal Summon Loop");
            int _frameCount = HealEffectAnim.CurrentClip.frames.Length;
            float _animLength = Helper.Length(HealEffectAnim.CurrentClip);
            if(frameToHeal < _frameCount)
            {
                // E.g. frameToHeal 5 of a 10-frame, 1 s clip heals at 0.5 s and then waits the
                // remaining 0.5 s, so each loop still lasts one clip length.
                float _healTime = (float)frameToHeal / (float)_frameCount * _animLength;
                yield return new WaitForSeconds(_healTime);
            }
            else
            {
                yield return new WaitForSeconds(_animLength);
            }
            Heal();
            if(frameToHeal < _frameCount)
            {
                float _leftoverTime = (float)(_frameCount - frameToHeal) / (float)_frameCount * _animLength;
                yield return new WaitForSeconds(_leftoverTime);
            }
            _healCount--;
        }
        
        // Fade length; the wait below uses the same value so the sprites are hidden only after the
        // tweens end.
        float _time = 1f;
        LeanTween.value(HealEffectAnim.gameObject, (float a)=>
        {
            Color _c = HealEffectAnim.Sprite.color;
            _c.a = a;
            HealEffectAnim.Sprite.color = _c;
        }, 1f, 0f, _time);
        // Fades only the pool sprites currently on loan; idle ones are already inactive.
        foreach(tk2dSpriteAnimator _sprite in healAffected)
        {
            if(Helper.IsActive(_sprite.Sprite))
            {
                LeanTween.value(_sprite.gameObject, _sprite.Sprite.setColorA, 1f, 0f, _time);
            }
        }
        foreach(tk2dSpriteAnimator _sprite in healAffectedLoop)
        {
            if(Helper.IsActive(_sprite.Sprite))
            {
                LeanTween.value(_sprite.gameObject, _sprite.Sprite.setColorA, 1f, 0f, _time);
            }
        }
        yield return new WaitForSeconds(_time);
        Helper.SetActive(HealEffectAnim.Sprite, false);
        _color = HealEffectAnim.Sprite.color;
        _color.a = 0f;
        HealEffectAnim.Sprite.color = _color;
        
        // Disabling runs OnDisable, which returns the lent sprites and raises onRegen before the
        // list is cleared.
        enabled = false;
        isActivated = false;
    }
    
    /// <summary>
    /// Compares by reference; a unit appears at most once because AcquireHealTargets checks here
    /// before adding.
    /// </summary>
    private bool HasHealTarget(PlayerController _target)
    {
        if(healTargets != null)
        {
            if(healTargets.size > 0)
            {
                foreach(HealTarget _hTarget in healTargets)
                {
                    if(_hTarget.target == _target)
                        return true;
                }
            }
        }
        return false;
    }
    
    private void RemoveHealTarget(PlayerController _target)
    {
        if(healTargets != null)
        {
            if(healTargets.size > 0)
            {
                foreach(HealTarget _hTarget in healTargets)
                {
                    if(_hTarget.target == _target)
                    {
                        if(_hTarget.healAffected != null)
                            Helper.SetActive(_hTarget.healAffected.Sprite, false);
                        if(_hTarget.healAffectedLoop != null)
                            Helper.SetActive(_hTarget.healAffectedLoop.Sprite, false);
                        // The loop stops right after removing, so iteration never continues over
                        // the changed list.
                        healTargets.Remove(_hTarget);              
                        break;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Called every frame while active; a unit that leaves and re-enters the ellipse becomes a new
    /// entry with freshly borrowed sprites.
    /// </summary>
    private void AcquireHealTargets(BetterList<PlayerController> _players)
    {
        if(_players != null && _players.size > 0)
        {
            foreach(PlayerController _target in _players)
            {
                if(_target == null)
                    continue;
                // The ellipse is flattened vertically by Const.IsoPercentage, with effectRadius as
                // its horizontal radius.
                bool _isInRange = AddMaths.IsWithin2dEllipse(_target.CachedTransform.position, CachedTransform.position, 
                                                HealSkill.effectRadius, HealSkill.effectRadius * Const.IsoPercentage, true);
                if(_isInRange)
                {
                    if(!HasHealTarget(_target))
                    {
                        // If the pool is exhausted the sprite stays null, but the target is still
                        // listed and still healed.
                        HealTarget _heal = new HealTarget
                        {
                            target = _target,
                            isGhostOnHeal = _target.IsGhost,
                            healAffected = GetHealAffectedSprite()
                        };
                        if(_heal.healAffected != null)
                        {
                            Helper.SetActive(_heal.healAffected.Sprite, true);
                            // Parenting to the target makes the sprite follow it while it moves.
                            if(_heal.healAffected.transform.parent != _heal.target.CachedTransform)
                                _heal.healAffected.transform.parent = _heal.target.CachedTransform;
                            _heal.healAffected.transform.localPosition = Vector3.zero;
                            // The one-shot draws two above the target and the loop one above, so
                            // the one-shot sits over the loop.
                            _heal.healAffected.Sprite.SortingOrder = _heal.target.Sprite.SortingOrder + 2;
                        }
                        _heal.healAffectedLoop = GetHealAffectedLoopSprite();
                        if(_heal.healAffectedLoop != null)
                        {
                            Helper.SetActive(_heal.healAffectedLoop.Sprite, true);
                            if(_heal.healAffectedLoop.transform.parent != _heal.target.CachedTransform)
                                _heal.healAffectedLoop.transform.parent = _heal.target.CachedTransform;
                            _heal.healAffectedLoop.transform.localPosition = Vector3.zero;
                            _heal.healAffectedLoop.Sprite.SortingOrder = _heal.target.Sprite.SortingOrder + 1;
                            Helper.PlayOnce(_heal.healAffectedLoop, "Heal Affected Loop");
                        }
                        healTargets.Add(_heal);
                    }
                }
                else
                {
                    RemoveHealTarget(_target);
                }
            }
        }
    }
    
    /// <summary>
    /// One heal tick: every listed target gets its one-shot animation restarted and its health
    /// raised by HealEffect.
    /// </summary>
    private void Heal()
    {
        if(healTargets != null)
        {
            if(healTargets.size > 0)
            {
                foreach(HealTarget _hTarget in healTargets)
                {
                    StartCoroutine(ShowHealAffected(_hTarget));
                    _hTarget.target.IncrementHealth(HealEffect);
                }
            }
        }
    }
    
    /// <summary>
    /// Returns the first inactive pool sprite, or null when every one is on loan.
    /// </summary>
    private tk2dSpriteAnimator GetHealAffectedSprite()
    {
        foreach(tk2dSpriteAnimator _heal in healAffected)
        {
            if(!Helper.IsActive(_heal.Sprite))
                return _heal;
        }
        return null;
    }

    private tk2dSpriteAnimator GetHealAffectedLoopSprite()
    {
        foreach(tk2dSpriteAnimator _heal in healAffectedLoop)
        {
            if(!Helper.IsActive(_heal.Sprite))
                return _heal;
        }
        return null;
    }
    
    /// <summary>
    /// Ends by hiding the sprite through alpha rather than deactivating it, so it stays active and
    /// GetHealAffectedSprite won't lend it to another unit.
    /// </summary>
    IEnumerator ShowHealAffected(HealTarget _target)
    {
        if(_target.healAffected == null)
            yield break;
        _target.healAffected.Sprite.setColorA(1f);
        _target.healAffected.Stop();
        Helper.PlayOnce(_target.healAffected, "Heal Affected");
        yield return new WaitForSeconds(Helper.ClipLength(_target.healAffected, "Heal Affected"));
        _target.healAffected.Sprite.setColorA(0f);
        _target.healAffected.Stop();
    }
    
    protected void Awake()
    {
        healController = this;
        enabled = false;
    }
    
    /// <summary>
    /// Resets one-shot sprites to alpha 0, since ShowHealAffected sets their alpha itself, and loop
    /// sprites to alpha 1 after the fade, then puts both back under their pool parents.
    /// </summary>
    protected void OnDisable()
    {
        foreach(tk2dSpriteAnimator _heal in healAffected)
        {
            if(_heal != null)
            {
                Helper.SetActive(_heal.Sprite, false);
                _heal.Sprite.setColorA(0f);
                _heal.Stop();
                _heal.transform.parent = healAffectedParent;
            }
        }
        foreach(tk2dSpriteAnimator _heal in healAffectedLoop)
        {
            if(_heal != null)
            {
                Helper.SetActive(_heal.Sprite, false);
                _heal.Sprite.setColorA(1f);
                _heal.Stop();
                _heal.transform.parent = healAffectedLoopParent;
            }
        }
        // Resets the main effect's sorting order to 10 and hides it, so the next aim or heal
        // starts from that state.
        Helper.SetInitialSortingOrder(HealEffectAnim.Sprite, 10);
        Helper.SetActive(HealEffectAnim.Sprite, false);
		StopAllCoroutines();
        if(healTargets != null)
        {
            foreach(HealTarget _hTarget in healTargets)
            {
                if(_hTarget.isGhostOnHeal && onRegen != null)
                    onRegen(1);
            }
            healTargets.Clear();
        }
   }
    
    /// <summary>
    /// Refreshes targets every frame and copies each target's current sorting order to its sprites,
    /// keeping them above a unit whose order changes.
    /// </summary>
    protected void Update()
    {
        if(!isActivated)
            return;
        AcquireHealTargets(PlayerController.EnabledPlayers);
        AcquireHealTargets(PlayerController.GhostFollowers);
        if(healTargets != null)
        {
            if(healTargets.size > 0)
            {
                foreach(HealTarget _hTarget in healTargets)
                {
                    if(_hTarget.healAffected != null)
                        _hTarget.healAffected.Sprite.SortingOrder = _hTarget.target.Sprite.SortingOrder + 2;
                    if(_hTarget.healAffectedLoop != null)
                        _hTarget.healAffectedLoop.Sprite.SortingOrder = _hTarget.target.Sprite.SortingOrder + 1;
                }
            }
        }
    }
}
