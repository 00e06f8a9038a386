/*
 * Drives a single area-of-effect "fume" skill through two phases. While aiming, it follows the
 * mouse over terrain. When it fires, it blinds enemies in range until a countdown runs out. The
 * static `fume` reference, set in Awake, lets static calls reach the one live instance. Each
 * frame, Update runs whichever phase method `updateDelegate` holds, and null means idle. The
 * expected order is StartAim, then Attack while aiming, after which the active phase ends itself
 * through StopAim.
 */
using UnityEngine;
using System.Collections;

#region	Poison Tombstone
public class FumeController : CachedTransformObject
{

	#region Fields
	const float																bottomLayer			= 0.1f;
	/// <summary>
	/// Used as the local Y height of the sprite when an attack starts.
	/// </summary>
	const float																topLayer			= 30f;
	const float																fadeTime			= 0.25f;

	public LayerMask														aim_ray_layerMask;

	static FumeController													fume;

	delegate void UpdateDelegate();
	UpdateDelegate															updateDelegate;

	bool																	isFuming;
	#endregion


	#region Properties
	tk2dSpriteAnimator _mainSprite;
	/// <summary>
	/// Looks up the child named "Main Sprite" once and caches its animator.
	/// </summary>
	tk2dSpriteAnimator mainSprite
	{
		get
		{
			if (_mainSprite == null)
			{
				Transform _t			= CachedTransform.FindChild("Main Sprite");
				_mainSprite				= _t.GetComponent<tk2dSpriteAnimator>();
			}
			return _mainSprite;
		}
	}
	#endregion


	#region Private methods

	/// <summary>
	/// Marks the fume active and switches the per-frame update to the active phase. It plays the
	/// summon clip and waits for that clip's length before looping.
	/// </summary>
	IEnumerator FumeAttack(Vector3 hitPos)
	{
		isFuming			= true;
		updateDelegate		= Update_FumeActive;

		Helper.SetActive(mainSprite.Sprite, true);
		Helper.PlayOnce(mainSprite, "Fume Summon");
		yield return new WaitForSeconds(Helper.ClipLength(mainSprite, "Fume Summon"));

		Helper.PlayOnce(mainSprite, "Fume Loop");
	}

	float timer;
	int count;
	Vector3 aim_pos;
	void Update_Aim()
	{
		//	Check if that's on the terrain
		GameObject _target			= null; 
		
		Ray _ray					= Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit _rayHit;
		// The transform follows whatever the ray hits on the mask, even when the hit is not tagged
		// Terrain. Only the visibility below depends on the tag.
		if (Physics.Raycast(_ray, out _rayHit, 1000f, aim_ray_layerMask))
		{
			_target					= _rayHit.collider.gameObject;
			transform.position		= _rayHit.point;
			if (_target.CompareTag("Terrain") == false)
			{
				_target				= null;
			}
		}
		else
		{
			_target					= null;
		}
		
		//	Check if mouse casted and hit anything on 2d GUI layer (2d and 3d GUI has been set to the same layer)
		GameObject _2dGUIHit		= null;
		
		Ray _2dGUIRay				= UiGameController.UiCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit _2dGUIHitInfo;
		if (Physics.Raycast(_2dGUIRay, out _2dGUIHitInfo, 1000f, UiGameController.Mask2dGUI))
		{
			_2dGUIHit				= _2dGUIHitInfo.collider.gameObject;
			if (_2dGUIHit.CompareTag("2DGUI") == false)
			{
				_2dGUIHit			= null;
			}
		}
		else
		{
			_2dGUIHit				= null;
		}

		// The aim sprite shows only when the cursor is over terrain and no 2D GUI element is under
		// it.
		if (_target != null && _2dGUIHit == null)
		{
			Helper.SetActive(mainSprite.Sprite, true);
			Helper.PlayOnce(mainSprite, "Fume Aim");
		}
		else
		{
			Helper.SetActive(mainSprite.Sprite, false);
		}
	}

	void Update_FumeActive()
	{
		timer -= Time.deltaTime;

		// Looked up every frame, so enemies that enter the radius late are still blinded.
		BetterList<EnemyController> _enemies				= EnemyController.GetActiveEnemies();
		Skill _skill										= SummonerController.GetSkillByType(Skill.Type.Fume);

		if (_enemies != null)
		{
			for (int i = 0; i < _enemies.size; i++)
			{
				EnemyController _enemy			= _enemies[i];

				bool _canGetAilment				= PlayerController.EnemyColliderIsInRange(_enemy, CachedTransform.position, _skill.effectRadius);
				if (_canGetAilment)
				{
					// Sets the modifier so that base plus modifier equals the skill effect. For
					// example, base 80 with effect 30 gives a modifier of -50.
					_enemy.enemyDetail.modAccuracy	= _skill.effect - _enemy.enemyDetail.baseAccuracy;
					_enemy.EnableAilmentSprite(true);
					_enemy.PlayAilmentAnim("Blind");
				}
			}
		}

		float _fadeOutShare			= 0.2f;
		if (timer <= 0)
		{
			if (_enemies != null)
			{
				for (int i = 0; i < _enemies.size; i++)
				{
					EnemyController _enemy			= _enemies[i];
					
					// Every modifier is reset, the blind's negative one included.
					if (_enemy.enemyDetail.modAccuracy != 0)
					{
						_enemy.enemyDetail.modAccuracy	= 0;
					}
					_enemy.EnableAilmentSprite(false);
				}
			}
			
			// Restores full opacity before hiding, so the next use does not start faded.
			mainSprite.Sprite.setColorA(1);

			StopAim();
			isFuming					= false;
			updateDelegate				= null;
			timer						= 0;
		}
		else if (timer > 0 && timer <= (_skill.stayActiveTime * _fadeOutShare))
		{
			mainSprite.Sprite.setColorA(timer / (_skill.stayActiveTime * _fadeOutShare));
		}
	}

	#endregion

	#region Main

	/// <summary>
	/// Fires only while aiming and not already fuming, so repeated calls during an attack are
	/// ignored. The timer counts down from activeTime.
	/// </summary>
	public static void Attack(Vector3 hitPos, float activeTime)
	{
		if (fume.updateDelegate == new UpdateDelegate(fume.Update_Aim) && fume.isFuming == false)
        {
			fume.mainSprite.transform.localPosition	= new Vector3(0, FumeController.topLayer, 0);

			fume.timer								= activeTime;

            fume.StartCoroutine(fume.FumeAttack(hitPos));
        }
	}

	public static bool IsFuming
	{
		get
		{
			return fume.isFuming;
		}
	}

	public static void StartAim()
	{
		// Only starts aiming from idle, so an active fume is not interrupted.
		if (fume != null && fume.updateDelegate == null)
		{
			fume.updateDelegate							= fume.Update_Aim;
		}
	}

	public static void StopAim()
	{
		if (fume != null)
		{
			fume.updateDelegate							= null;
			Helper.SetActive(fume.mainSprite.Sprite, false);
			fume.isFuming								= false;
		}
	}

	#endregion

	//	MonoBehaviour's functions
	protected void Awake()
	{
		fume = this;
	}

	protected void Update()
	{
		if (updateDelegate != null) updateDelegate();
	}
}
#endregion
