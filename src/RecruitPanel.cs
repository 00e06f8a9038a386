/*
 * Fills the recruit tab with one RecruitCard for each unit recruit that the save data reports as
 * unlocked, in the order of the game data's unitRecruits. Cards are keyed by class type: each is
 * created from the prefab the first time and only refreshed on later calls, and none is removed.
 * After the grid repositions, a ResetMarginRight delayed by 0.2 seconds moves the scroll panel's
 * right margin past the rightmost card.
 */
using UnityEngine;

public class RecruitPanel : CachedTransformObject {
	public UIGrid		uiGrid;
	public GameObject	recruitCardPrefab;
	
	private BetterList<RecruitCard> recruitCards;
	
	private UIDraggablePanel _draggablePanel;
	public UIDraggablePanel DraggablePanel
	{
		get
		{
			if(_draggablePanel==null)
			{
				_draggablePanel = GetComponentInChildren<UIDraggablePanel>();
			}
			return _draggablePanel;
		}
	}
	
	private bool tryGetMarginRight=false;
	private Transform _marginRight;
	private Transform marginRight
	{
		get
		{
			if(!tryGetMarginRight)
			{
				_marginRight = CachedTransform.FindChild("Scroll Panel/Margin Right Code");
				tryGetMarginRight = true;	
			}
			return _marginRight;
		}
	}
	
	public void Init () 
	{
		if(recruitCards==null)
		{
			recruitCards = new BetterList<RecruitCard>();
		}
		
	
		GameData.UnitRecruit[] recruits = MainController.GameData.unitRecruits;
			
		if(recruits!=null)
		{
			foreach(GameData.UnitRecruit recruit in recruits)
			{
				GameData.UnitRecruit unlockedUnitRecruit = SaveDataController.Instance.GetUnlockedUnitRecruit(recruit.classType);
				if(unlockedUnitRecruit == null)
				{
					continue;
				}
				RecruitCard card = GetRecruitCard(recruit.classType);
				if(card==null)
				{
					GameObject newCard = GameObject.Instantiate(recruitCardPrefab) as GameObject;	
					Transform trans = newCard.transform;
					trans.parent = uiGrid.transform;
					trans.localPosition = Vector3.zero;
					trans.localScale = Vector3.one;
					
					card = newCard.GetComponent<RecruitCard>();
					recruitCards.Add(card);
				}										
				// The card gets the save data's recruit, not the game data entry, so its owned
				// state comes from the save.
				card.UnitRecruit = unlockedUnitRecruit;
			}
		}

		DraggablePanel.CheckShouldMove();
		uiGrid.Reposition();
		LeanTween.delayedCall(0.2f, ResetMarginRight);
	}
	
	void ResetMarginRight()
	{
		if(recruitCards.size>0)
		{
			float x = 0;
			foreach(RecruitCard card in recruitCards)
			{
				if(x<card.CachedTransform.localPosition.x)
				{
					x = card.CachedTransform.localPosition.x;	
				}
			}	
			
			// Rightmost card x plus one cell width plus the grid's x. If every position is below
			// 0, the largest is taken as 0, because x starts there.
			x += uiGrid.cellWidth + recruitCards[0].CachedTransform.parent.localPosition.x;
			Helper.reposLocalX(marginRight,x);
		}
	}
	
	private RecruitCard GetRecruitCard(PlayerController.ClassType _classType)
	{
		if(recruitCards!=null)
		{		
			foreach (RecruitCard card in recruitCards)
			{
				// Expects every listed card to have a UnitRecruit, which Init sets right after
				// creating a card.
				if(card.UnitRecruit.classType == _classType)
				{
					return card;
				}
			}
		}
		return null;
	}
}
