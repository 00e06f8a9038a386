/*
 * Slides a quest reward popup in from y 768 to 0 and back out. It shows a coin panel chosen by the
 * quest's reward value and spins a shine sprite. Show drives the single instance set in Awake, and
 * isSliding drops requests made while a slide runs. The component stays enabled from the show
 * until the closing slide ends, and its click handler is attached only for that time.
 */
using UnityEngine;

public class QuestReward : CachedTransformObject {
	public UIPanel coinReward1;
	public UIPanel coinReward2;
	public UIPanel coinReward3;
	public Transform spinningShine;
	public UiButtonController uiButton;

	private static QuestReward questReward;
	
	private QuestCard questCard;
	
	/// <summary>
	/// Show(false) only starts the closing slide; the component is disabled later, in
	/// StopSlideAndClose.
	/// </summary>
	public static void Show(bool _isShow, QuestCard _questCard=null)
	{
		questReward.StartSlide(_isShow);
		
		if(_isShow)
		{
			questReward.enabled = _isShow;
		}
		
		
		if(_questCard!=null)
		{
			questReward.Show_p(_questCard);		
		} 
	}
	
	private bool isSliding = false;
	private void StartSlide(bool _isShow)
	{
		// Requests made while a slide runs are ignored until StopSlide or StopSlideAndClose clears
		// the flag, so a hide sent during the entry slide is dropped.
		if(!isSliding)
		{
			if(_isShow)
			{
				MainController.PlayAudio_SoundEffect_UI("SFX_Reward_Quest");			
				UiMenuController.BlackScreenFadeIn();
				UiMenuController.OpenPanel(MenuPanel.Type.Tavern_Quest_Reward, true, true);
				Helper.reposLocalY(CachedTransform,768f);
				
				LeanTween.moveLocalY(CachedGameObject, 0f, 0.4f, Instant.HashEST(LeanTweenType.easeOutBack, "StopSlide", CachedGameObject));
			}
			else
			{
				MainController.PlayAudio_SoundEffect_UI("SFX_Reward_QuestCoin");
				
				ParticleHandler _particle = UiLevelSelectController.StarParticle;
				if(_particle!=null)
				{
					_particle.enabled = false;
				}
				
				LeanTween.moveLocalY(CachedGameObject, 768f, 0.4f, Instant.HashEST(LeanTweenType.easeInBack, "StopSlideAndClose", CachedGameObject));
			}
			isSliding = true;																							
		}
	}
	
	void StopSlide()
	{
		isSliding = false;
		ParticleHandler _particle = UiLevelSelectController.StarParticle;
		if(_particle!=null)
		{
			_particle.CachedTransform.localPosition = new Vector3(
				512f,
				-384f,
				-60);			
			_particle.Emit(true);
		}		
	}
	
	void StopSlideAndClose()
	{
		isSliding = false;
		UiMenuController.OpenPanel(MenuPanel.Type.Tavern_Quest_Reward, false, false);
		enabled = false;
	}
	
	void Show_p(QuestCard _questCard)
	{
		switch(_questCard.AssignedQuest.reward)
		{
		// Reward values other than 1, 2 or 3 enable no coin panel.
		case 1: coinReward1.enabled = true; break;
		case 2: coinReward2.enabled = true; break;
		case 3: coinReward3.enabled = true; break;
		}		
		questCard = _questCard;
		SpinShine();		
	}
	
	void SpinShine()
	{
		LeanTween.cancel(spinningShine.gameObject);
		// Turns the shine 90 degrees past its current angle over 2 seconds; the cancel first stops
		// any earlier spin on it.
		LeanTween.rotateZ(spinningShine.gameObject, spinningShine.eulerAngles.z + 90f, 2f, Instant.Hash("SpinShine", CachedGameObject));
	}
	
	private void OnRewardClick()
	{
		//quest is claimed, on tavern reopen, list is redone.	
	
		if(questCard!=null)
		{
			questCard.Claim();
			// Cleared after claiming, so a repeated click does not claim the same card again.
			questCard = null;
		}
		
		Show(false);
	}
		
	protected void Awake()
	{
		questReward = this;
		Helper.reposLocalY(CachedTransform,768f);
		enabled = false;
	}
	
	protected void OnEnable()
	{
		uiButton.onButtonClick += OnRewardClick;
	}
	
	protected void OnDisable()
	{
		// Reset here so that the next Show enables only the panel for its own reward.
		coinReward1.enabled = false;
		coinReward2.enabled = false;
		coinReward3.enabled = false;
		
		LeanTween.cancel(spinningShine.gameObject);
		LeanTween.cancel(CachedGameObject);
		
		uiButton.onButtonClick -= OnRewardClick;
	}
	
	protected void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) && 
			UiMenuController.PanelIsOpen(MenuPanel.Type.Tavern_Quest_Reward))
		{
			// Escape takes the same path as tapping the reward button.
			uiButton.SendMessage("OnClick");
		}
	}
}
