/*
 * Lists the player's unlocked, unclaimed quests as cards in a horizontal scrolling grid and reuses
 * card objects between openings. Init reads the saved unlocked quests and pairs each with an
 * existing card, a card from the usedCards pool or a new prefab instance. It lays the cards out by
 * index and shows four generated labels when no card is placed. Cards leave the active list
 * through the static UnuseQuestCard, which moves them into usedCards, so the static panel field
 * must be set in Awake before any card calls it.
 */
using UnityEngine;

public class QuestPanel : CachedTransformObject {
	public UIGrid		uiGrid;
	public GameObject	questCardPrefab;
	public UIFont noMsgFont;
	
	/// <summary>
	/// Set once the four labels are built, so later reads return the same array instead of creating
	/// more GameObjects.
	/// </summary>
	private bool tryGetNoQuestMsg=false;
	private UILabel[] _noQuestMsg;
	private UILabel[] NoQuestMsg
	{
		get
		{
			if(!tryGetNoQuestMsg)
			{
				_noQuestMsg = new UILabel[4];
				
				// Builds two lines of text, each as a pair: even indices sit at depth 10, and odd
				// ones are copies moved one unit right and one unit down, at depth 9 in another
				// color.
				for (int i =0; i<_noQuestMsg.Length; i++)
				{
					GameObject obj = new GameObject("No Quest Msg - "+i);
					obj.transform.parent = CachedTransform;
					Helper.reposLocalX(obj.transform,562f);
					Helper.reposLocalZ(obj.transform, -10);
					UILabel label = obj.AddComponent<UILabel>();
					label.font = noMsgFont;
					LocalizationManager lm = LocalizationManager.Instance;
					switch(i)
					{
					case 0:
					case 1:
						label.text = lm.GetLocalizedText("You have completed all available Quests.");
						label.cachedTransform.localScale = Vector3.one*20f;
						break;
					case 2:
					case 3:
						Helper.reposLocalY(obj.transform,-404f);
						label.text = lm.GetLocalizedText("New ones will come through updates, keep an eye out!");
						label.cachedTransform.localScale = Vector3.one*15.1f;
						break;
					}
					if(i%2==0)
					{
						label.depth = 10;
						label.color=new Color(64/255f,44/255f,30/255f,1f);		
					}
					else
					{
						Helper.reposLocalX(obj.transform,obj.transform.localPosition.x+1f);
						Helper.reposLocalY(obj.transform,obj.transform.localPosition.y-1f);
						label.depth = 9;
						label.color=new Color(153/255f,109/255f,79/255f,1f);	
					}
					
					_noQuestMsg[i] = label;
				}
				tryGetNoQuestMsg = true;
			}
			return _noQuestMsg;
		}
	}
	
	private void EnableNoQuestMsg(bool _isEnable)
	{
		if(NoQuestMsg!=null)
		{
			foreach(UILabel label in NoQuestMsg)
			{
				label.enabled = _isEnable;	
				// Each call passes the label's current text back through localization, not the key
				// it was first built from.
				label.text = LocalizationManager.Instance.GetLocalizedText(label.text);
			}
		}
	}
	
	private BetterList<QuestCard> questCards;
	private BetterList<QuestCard> usedCards;
	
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
	
	
	/// <summary>
	/// Holds the last QuestPanel to run Awake; the static methods below act on it.
	/// </summary>
	private static QuestPanel panel;
	public static void UnuseQuestCard(QuestCard _card)
	{
		if(panel.questCards!=null)
		{
			// Removes only the first matching entry and then stops, so the index shift caused by
			// RemoveAt never skips a card.
			for(int i=0; i<panel.questCards.size;i++)
			{
				if(panel.questCards[i] == _card){
					panel.usedCards.Add(_card);
					panel.questCards.RemoveAt(i);
					break;
				}	
			}
		}
	}
	
	public static void Reposition()
	{
		panel.uiGrid.Reposition();
	}
	
	public void Init () 
	{
		if(questCards==null)
		{
			questCards = new BetterList<QuestCard>();
		}
		
		if(usedCards==null)
		{
			usedCards = new BetterList<QuestCard>();	
		}
		
		int cardIndex = 0;
		
		SaveSlot.UnlockedQuest[] unlockedQuests = SaveDataController.Instance.UnlockedQuests;
		
		if(unlockedQuests!=null)
		{
			foreach(SaveSlot.UnlockedQuest unlockedQuest in unlockedQuests)
			{
				QuestCard card = GetCardWithQuest(unlockedQuest.id);
				// A quest that already has a card skips creation but still reaches the status
				// check and layout below, even when it is claimed.
				if(card==null && unlockedQuest.claimed==false) //only show unclaimed quests
				{
					GameData.Quest quest = MainController.GetQuest(unlockedQuest.id);
					
					if(quest==null)
					{
						continue;
					}
					//assign quest card, use from unused
					if(usedCards.size>0)
					{
						// Pooled cards are reused before any new prefab instance is made.
						card = usedCards[0];
						card.AssignedQuest = quest;
						questCards.Add(card);
						usedCards.RemoveAt(0);
					}
					else
					{
						GameObject newCard = GameObject.Instantiate(questCardPrefab) as GameObject;	
						newCard.transform.parent = uiGrid.transform;
						newCard.transform.localPosition = Vector3.zero;
						newCard.transform.localScale = Vector3.one;
						
						card = newCard.GetComponent<QuestCard>();
						card.AssignedQuest = quest;
						
						questCards.Add(card);
					}						
				}
				
				if(card!=null)
				{
					card.CheckQuestStatus(unlockedQuest);
					// Places card n at floor(cellWidth*n), so with cellWidth 250.5 the fourth card
					// (n 3) lands at 751. cardIndex counts placed cards, so the no-quest labels
					// show only when it stays 0.
					Helper.reposLocalX(card.CachedTransform,
						Mathf.Floor(uiGrid.cellWidth * (cardIndex)));
					cardIndex++;	
				}										
			}
		}
		
		EnableNoQuestMsg(cardIndex<=0);//no quest to show
		
		DraggablePanel.RestrictWithinBounds(true);
		DraggablePanel.CheckShouldMove();

		uiGrid.Reposition();
		// Deferred 0.2 seconds, so the margin is measured from positions after uiGrid.Reposition
		// has run.
		LeanTween.delayedCall(0.2f, ResetMarginRight);
	}
	
	void ResetMarginRight()
	{
		if(questCards.size>0)
		{
			float x = 0;
			foreach(QuestCard qc in questCards)
			{
				if(x<qc.CachedTransform.localPosition.x)
				{
					x = qc.CachedTransform.localPosition.x;	
				}
			}	
			
			// Largest card x plus one cell width plus the grid's own x: cards at 0, 300 and 600
			// with cellWidth 300 under a grid at -100 give 800. x starts at 0, so if every
			// position is negative the largest is taken as 0.
			x += uiGrid.cellWidth + questCards[0].CachedTransform.parent.localPosition.x;
			Helper.reposLocalX(marginRight,x);
		}
	}
	
	public void Close()
	{
		if(questCards!=null && questCards.size>0)
		{
			// Ends only when questCards shrinks, so each DisableCard call has to take its card out
			// of the list, as UnuseQuestCard does, or this loop keeps running.
			while(questCards.size>0)
			{
				questCards[0].DisableCard();	
			}	
		}
	}
	
	private QuestCard GetCardWithQuest(string _id)
	{
		if(questCards!=null)
		{		
			foreach (QuestCard qc in questCards)
			{
				// Matches on quest id, and only the first card with that id is returned.
				if(qc.AssignedQuest!=null && qc.AssignedQuest.id.Equals(_id))
				{
					return qc;
				}
			}
		}
		return null;
	}

	protected void Awake()
	{
		panel = this;
		// Reading NoQuestMsg here builds the four labels up front and hides them.
		EnableNoQuestMsg(false);
	}		
}
