using UnityEngine;

/// <summary>
/// The level-select screen under the Tavern: its currency containers, quest alert and the star
/// particle that the quest reward borrows.
/// </summary>
public class UiLevelSelectController : MonoBehaviour
{
	public Transform uiContainer;
	public GameObject[] currencyContainers;
	public UISprite questAlert;
	public ParticleHandler starParticle;

	private static UiLevelSelectController levelSelect;

	public static ParticleHandler StarParticle
	{
		get { return levelSelect.starParticle; }
	}

	public static void ShowCurrencyContainers(bool _show)
	{
		foreach(GameObject container in levelSelect.currencyContainers)
		{
			container.SetActive(_show);
		}
	}

	/// <summary>
	/// The alert shows while any unlocked quest is still unclaimed.
	/// </summary>
	public static void UpdateQuestAlert()
	{
		bool unclaimed = false;
		SaveSlot.UnlockedQuest[] quests = SaveDataController.Instance.UnlockedQuests;
		if(quests != null)
		{
			foreach(SaveSlot.UnlockedQuest quest in quests)
			{
				if(!quest.claimed)
				{
					unclaimed = true;
					break;
				}
			}
		}
		levelSelect.questAlert.enabled = unclaimed;
	}

	/// <summary>
	/// Pops the screen open from 0.7 scale, as the Tavern opens.
	/// </summary>
	public static void Open()
	{
		Helper.rescale(levelSelect.uiContainer, Vector3.one * 0.7f);
		UiOpenCloseController.Open(levelSelect.uiContainer.gameObject, Vector3.one, 0.3f, LeanTweenType.easeOutQuint, 0);
	}

	protected void Awake()
	{
		levelSelect = this;
	}
}
