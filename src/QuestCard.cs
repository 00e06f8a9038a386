using UnityEngine;

/// <summary>
/// Card of one unlocked quest. Its claim button opens the reward popup, whose click claims the
/// quest through Claim.
/// </summary>
public class QuestCard : CachedTransformObject {
	/// <summary>
	/// Coins granted per reward point, e.g. reward 2 gives 200 coins.
	/// </summary>
	public const int COINS_PER_REWARD = 100;

	public UILabel title;
	public QuestCardReward reward;
	public UiButtonController claimBtn;

	private GameData.Quest _assignedQuest;
	/// <summary>
	/// Setting a quest shows the card with the quest's title and its reward stars.
	/// </summary>
	public GameData.Quest AssignedQuest
	{
		get
		{
			return _assignedQuest;
		}
		set
		{
			_assignedQuest = value;
			title.text = LocalizationManager.Instance.GetLocalizedText(_assignedQuest.id);
			ShowStars(reward.star_1, _assignedQuest.reward == 1);
			ShowStars(reward.star_2, _assignedQuest.reward == 2);
			ShowStars(reward.star_3, _assignedQuest.reward == 3);
			CachedGameObject.SetActive(true);
		}
	}

	private void ShowStars(UISprite[] _stars, bool _show)
	{
		foreach(UISprite star in _stars)
		{
			star.alpha = _show ? 1f : 0f;
		}
	}

	/// <summary>
	/// The claim button shows only while the quest is unclaimed.
	/// </summary>
	public void CheckQuestStatus(SaveSlot.UnlockedQuest _quest)
	{
		claimBtn.gameObject.SetActive(!_quest.claimed);
	}

	public void DisableCard()
	{
		QuestPanel.UnuseQuestCard(this);
		CachedGameObject.SetActive(false);
	}

	/// <summary>
	/// Marks the quest claimed in the save, grants its coins and saves.
	/// </summary>
	public void Claim()
	{
		SaveDataController save = SaveDataController.Instance;
		foreach(SaveSlot.UnlockedQuest quest in save.UnlockedQuests)
		{
			if(quest.id.Equals(_assignedQuest.id))
			{
				quest.claimed = true;
				CheckQuestStatus(quest);
			}
		}
		BaseResourceManager.Instance.AddCoins(COINS_PER_REWARD * _assignedQuest.reward);
		save.SaveGameData(false);
		TavernPanel.UpdateCoinsLabel();
	}

	private void OnClaimClick()
	{
		if(!UiMenuController.PanelIsOpen(MenuPanel.Type.Tavern_Quest_Reward))
		{
			QuestReward.Show(true, this);
		}
	}

	protected void OnEnable()
	{
		claimBtn.onButtonClick += OnClaimClick;
	}

	protected void OnDisable()
	{
		claimBtn.onButtonClick -= OnClaimClick;
	}
}
