/*
 * Runs the tavern screen: a tabbed container with quest, recruit, map and bundle sub-panels and a
 * coin counter. The static Open coroutine loads the atlases and texture, then Open_p attaches the
 * button handlers, animates the container in and selects the quest tab. Exit runs after the
 * closing animation: it removes those handlers, unloads the same resources and returns to level
 * select. Tab changes pass through the CurrentState setter, which switches panels and highlights
 * and rebuilds the quest or recruit list. The static helpers act on the instance set in Awake.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class TavernSubPanel
{
	/// <summary>
	/// The state that this sub-panel and its tab label belong to.
	/// </summary>
	public TavernPanel.State type;
	public UIPanel panel;
	public UISprite label;
}

public class TavernPanel : MonoBehaviour {
	public Transform uiContainer;
	
	public TavernSubPanel[]	subPanels;
	public UiButtonCustomController		questBtn;
	public UiButtonCustomController 		recruitBtn;
	public UiButtonCustomController 		mapBtn;
	public UiButtonCustomController			bundleBtn;
	
	public UiButtonController		closeBtn;
	
	public UILabel 					coinsLabel;
	
	public QuestPanel				questPanel;
	public RecruitPanel				recruitPanel;
	
	private State _currentState;
	private State CurrentState
	{
		get
		{
			return _currentState;	
		}
		set
		{
			// Runs only on a change, so reselecting the current tab does nothing; Map and Bundle
			// only switch panels and highlights.
			if(_currentState!=value)
			{
				_currentState = value;
				OpenSubPanel(_currentState);
				HighlightBtn(_currentState);	
				switch(_currentState)
				{
				case State.Quest:
					questPanel.Init();
					questPanel.DraggablePanel.ResetPosition();
					break;
				case State.Recruit:
					recruitPanel.Init();
					recruitPanel.DraggablePanel.ResetPosition();
					break;
				case State.Map:
					break;
				case State.Bundle:
					break;
				}
			}
		}
	}
	
	public enum State{None,Quest,Recruit,Map,Bundle}
	
	private static TavernPanel tavern;
	
	public static System.Collections.IEnumerator Open()
	{
		NGUIAtlasManager _atlasManager = NGUIAtlasManager.Instance;
		TextureResourceManager _trm = TextureResourceManager.Instance;
		
		// The resources load one after another, then one more frame passes before the panel opens.
		yield return _atlasManager.StartCoroutine(
			NGUIAtlasManager.Instance.LoadAtlas("Atlas_iPhone/640/Atlas_640", "Atlas_iPhone/640/Atlas_640", "Atlas/Upgrade_Bg/AtlasUpgradeBg"));
		yield return _atlasManager.StartCoroutine(_trm.LoadTexture("Atlas/TavernUI/AtlasTavernUI")); 
		yield return null;
		
		tavern.Open_p();
	}
	
	public static void UpdateCoinsLabel()
	{
		int coinsValue = BaseResourceManager.Instance.Coins;
		// A balance of -20 shows as 0.
		coinsValue = Mathf.Max(coinsValue,0); //never show negative coins
		tavern.coinsLabel.text = ""+coinsValue+"";
	}
	
	public static void CloseSubPanels()
	{
		// Only the quest panel is closed here; the recruit panel keeps its cards.
		tavern.questPanel.Close();
	}
		

	private void Open_p()
	{
		questBtn.onButtonClick+=OnQuestBtnClick;
		recruitBtn.onButtonClick+=OnRecruitBtnClick;
		mapBtn.onButtonClick+=OnMapBtnClick;
		bundleBtn.onButtonClick+=OnBundleBtnClick;
		
		closeBtn.onButtonClick+=OnCloseBtnClick;
		
		// Starts at 0.7 scale, so the open animation grows the container to full size over 0.3
		// seconds.
		Helper.rescale(uiContainer, Vector3.one * 0.7f);
		UiMenuController.OpenPanel(MenuPanel.Type.Tavern);
		UiOpenCloseController.Open(uiContainer.gameObject, Vector3.one, 0.3f, LeanTweenType.easeOutQuint, 0);
		
		// Setting None first makes the setter see a change, so the quest list is rebuilt on every
		// opening even when Quest was the last tab.
		_currentState = State.None;
		CurrentState = State.Quest;
		
		UpdateCoinsLabel();
	}
	
	private void OpenSubPanel(State _type)
	{
		if(subPanels!=null)
		{
			foreach(TavernSubPanel sp in subPanels)
			{
				// A state with no matching entry, such as None, hides every sub-panel and dims
				// every label.
				if(sp.type == _type)
				{
					sp.panel.cachedGameObject.SetActive(true);				
					sp.label.alpha = 1f;
				}
				else
				{
					sp.panel.cachedGameObject.SetActive(false);				
					sp.label.alpha = 0.5f;
				}
			}
		}			
	}
	
	private void HighlightBtn(State _type)
	{
		switch(_type)
		{
			case State.Quest:
				questBtn.highlight.enabled = true;
				recruitBtn.highlight.enabled = false;
				mapBtn.highlight.enabled = false;
				bundleBtn.highlight.enabled = false;
			break;
			case State.Recruit:
				questBtn.highlight.enabled = false;
				// Only the Recruit case moves its highlight, and no other case moves it back; None
				// leaves every highlight unchanged.
				Helper.reposLocalY(recruitBtn.highlight.cachedTransform,1f);//recruit is in the high position
				recruitBtn.highlight.enabled = true;
				mapBtn.highlight.enabled = false;
				bundleBtn.highlight.enabled = false;
			break;
			case State.Map:
				questBtn.highlight.enabled = false;
				recruitBtn.highlight.enabled = false;
				mapBtn.highlight.enabled = true;
				bundleBtn.highlight.enabled = false;
			break;
			case State.Bundle:
				questBtn.highlight.enabled = false;
				recruitBtn.highlight.enabled = false;
				mapBtn.highlight.enabled = false;
				bundleBtn.highlight.enabled = true;
			break;
			}		
	}
	
	private void OnQuestBtnClick()
	{
		if(CurrentState!=State.Quest)
		{
			MainController.GenericTapSFX();
			CurrentState = State.Quest;
		}
	}
	
	private void OnRecruitBtnClick()
	{
		if(CurrentState!=State.Recruit)
		{
			MainController.GenericTapSFX();
			CurrentState = State.Recruit;
		}
	}
	
	private void OnMapBtnClick()
	{
		if(CurrentState!=State.Map)
		{
			MainController.GenericTapSFX();
			CurrentState = State.Map;
		}
	}
	
	private void OnBundleBtnClick()
	{
		if(CurrentState!=State.Bundle)
		{
			MainController.GenericTapSFX();
			CurrentState = State.Bundle;
		}
	}
	
	private bool isExiting = false;
	private void OnCloseBtnClick()
	{
		// Blocks repeated close requests until Exit runs and clears the flag.
		if(!isExiting){
			MainController.GenericTapSFX();
			UiOpenCloseController.Close(uiContainer.gameObject, 0.2f, gameObject, "Exit", true);
			UiLevelSelectController.ShowCurrencyContainers(true);
			isExiting = true;
			
			UiLevelSelectController.UpdateQuestAlert();
		}
	}
	
	void Exit()
	{	
		// These removals pair with the additions in Open_p, so the next opening does not attach
		// the handlers twice.
		questBtn.onButtonClick-=OnQuestBtnClick;
		recruitBtn.onButtonClick-=OnRecruitBtnClick;
		mapBtn.onButtonClick-=OnMapBtnClick;
		bundleBtn.onButtonClick-=OnBundleBtnClick;
		
		closeBtn.onButtonClick-=OnCloseBtnClick;
		
		NGUIAtlasManager.Instance.UnloadAtlas("Atlas_iPhone/640/Atlas_640", "Atlas_iPhone/640/Atlas_640", "Atlas/Upgrade_Bg/AtlasUpgradeBg");
		TextureResourceManager.Instance.UnloadTexture("Atlas/TavernUI/AtlasTavernUI", false);
		UiMenuController.OpenPanel(MenuPanel.Type.Tavern, false);
		UiLevelSelectController.Open();	
		CurrentState = State.None;
		isExiting = false;
	}
	
	void Awake()
	{
		tavern = this;
		_currentState = State.None;
	}
		
	void Update()
	{
		// Escape closes the tavern only when none of the overlay panels listed here is open on top
		// of it.
		if(Input.GetKeyDown(KeyCode.Escape) && 
			UiMenuController.PanelIsOpen(MenuPanel.Type.Tavern)&&
			!UiMenuController.PanelIsOpen(MenuPanel.Type.PurchaseBundle) &&
			!UiMenuController.PanelIsOpen(MenuPanel.Type.Confirmation) &&
			!UiMenuController.PanelIsOpen(MenuPanel.Type.LevelDetail) &&
			!UiMenuController.PanelIsOpen(MenuPanel.Type.Tavern_Quest_Reward))
		{
			OnCloseBtnClick();
		}
	}
}
