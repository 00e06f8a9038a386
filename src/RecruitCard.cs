/*
 * Drives one tavern card for a recruitable unit: it shows the unit's art, name and description,
 * shows or hides the price, and runs the purchase. Tapping an unowned card opens either the
 * in-game ConfirmationPanel or, for units sold only through the store, a native dialog. OnConfirm
 * pays in coins or falls back to a store purchase. Store purchases pass through
 * RecruitPurchasedUnit, which buys the item through BaseIAPManager and waits for
 * OnPurchaseFlowFinished. Each grant ends in the static RecruitUnit, which marks the unit owned,
 * deducts coins when asked and saves.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecruitCard : CachedTransformObject {
	public UISprite image;
	public UILabel name;
	public UILabel desc;
	public UILabel price;
	public UISprite coin;
	public UISprite ownedImage;
	
	private UiButtonController buyBtn;
	
	private const string UNITS_OWNED_STRING = "units_owned";
	private const string UNITS_BUY_STRING = "units_buy";

	private Dictionary<UIWidget, Color> defaultWidgetsColor = new Dictionary<UIWidget, Color>();

	private GameData.UnitRecruit _unitRecruit;
	public GameData.UnitRecruit UnitRecruit
	{
		get
		{
			return _unitRecruit;
		}
		set
		{
			// Setting a recruit redraws the whole card. The class type needs an entry in the unit
			// collection, since the name, description and sprite are read from it. A class type X
			// selects the sprite units_x.
			_unitRecruit = value;
			
			GameData.UnitCollection uc = GetUnitCollection(_unitRecruit.classType);
				
			Helper.ChangeSprite(image,"units_"+uc.classType.ToString().ToLower());
			name.text = LocalizationManager.Instance.GetLocalizedText(uc.name);
			name.color = _unitRecruit.textColorTint;
			desc.text = LocalizationManager.Instance.GetLocalizedText(uc.description);
	
			UpdateCardStatus();
		}
	}
	
	private void UpdateCardStatus()
	{
		// Price and coin stay visible only for unowned units that are not store-only; every card
		// gets either the owned or the buy sprite.
		if(_unitRecruit.owned)
		{
			coin.alpha = 0f;
			price.alpha = 0f;
			Helper.ChangeSprite(ownedImage,UNITS_OWNED_STRING);
		}
		else
		{
			if (GOKHelper.IsOnlyPurchasableUnit(_unitRecruit.classType))
			{
				//hide coin icon, hide price
				coin.alpha = 0f;
				price.alpha = 0f;
			}
			else
			{
				coin.alpha = 1f;
				price.alpha = 1f;
				price.color = new Color(82/255f, 32/255f, 64/255f, 1f);
				price.text = _unitRecruit.price.ToString();
			}
			Helper.ChangeSprite(ownedImage,UNITS_BUY_STRING);
		}
	}
	
	private GameData.UnitCollection GetUnitCollection(PlayerController.ClassType _class)
	{
		if(MainController.GameData.collection!=null && 
			MainController.GameData.collection.units!=null)
		{
			foreach (GameData.UnitCollection uc in MainController.GameData.collection.units)
			{
				if(uc.classType == _class)
				{
					return uc;
				}
			}
		}
		return null;
	}
	
	private void OnCardClick()
	{
		if(UnitRecruit !=null)
		{
			//don't do anything when owned, not to display anything anyway.
			if(UnitRecruit.owned){return;}
			
			// Nothing happens while a confirmation panel is already open, so a second tap does not
			// open another panel or add a second OnConfirm subscription.
			if(!UiMenuController.PanelIsOpen(MenuPanel.Type.Confirmation))
			{
				MainController.GenericTapSFX();
				//Add Confirm panel for only purchaseable unit as well, but the msg will be different.
				if(GOKHelper.IsOnlyPurchasableUnit(UnitRecruit.classType))
				{
					LocalizationManager lm = LocalizationManager.Instance;
					
					string dlgTitle = lm.GetLocalizedText("Confirm Purchase");
					string dlgMessage = lm.GetLocalizedText("Get "+GOKHelper.GetUnitPurchaseDisplayName(UnitRecruit.classType));
					string dlgBtnYes = lm.GetLocalizedText("YES");
					string dlgBtnNo = lm.GetLocalizedText("NO");
					MobileNativeDialog dlg = new MobileNativeDialog(dlgTitle, dlgMessage+GOKHelper.GetPriceSentences(UnitRecruit,false), dlgBtnYes, dlgBtnNo);
					dlg.OnComplete += OnDialogComplete;
					// Input stays blocked until the dialog result or the purchase flow releases it
					// through DeActivate.
					BlockInputScreen.blockInputScreens[0].Activate(true, SwitchAtlasPanel.AtlasType.Tavern);
				}
				else
				{
					ConfirmationPanel.SetupUI(UnitRecruit, SwitchAtlasPanel.AtlasType.Tavern);
					ConfirmationPanel.Open();
					// ChoicePanel.onConfirm is static and shared; OnConfirm removes this handler
					// itself, so each opening adds one subscription.
					ChoicePanel.onConfirm += OnConfirm;
					
				}
			}
		}
	}
	
	private void OnConfirm(bool _confirm)
	{
		MainController.GenericTapSFX();
		int currCoins = BaseResourceManager.Instance.Coins;
	
		// The coin path is taken when the price is positive and affordable. With price 500 and 800
		// coins the unit is recruited here, and a refusal passes false, which recruits nothing.
		// With 300 coins and a truePrice set, a confirmed choice goes to the store instead. A
		// price of 0 never takes the coin path.
		if(UnitRecruit.price > 0 && currCoins>=UnitRecruit.price)
		{
			OnUnitRecruited(_confirm, true);			
		}
		else if(!string.IsNullOrEmpty(UnitRecruit.truePrice) && _confirm)
		{
			// Only iPhone and Android players get a store dialog; on other platforms the unit is
			// granted directly without charging coins.
			if(Application.platform == RuntimePlatform.IPhonePlayer ||
			   Application.platform == RuntimePlatform.Android)
			{
				//open purchase.
				string priceSentences = string.Empty;
				MobileNativeDialog dlg = null;
				if(GOKHelper.IsOnlyPurchasableUnit(UnitRecruit.classType))
				{
					priceSentences = GOKHelper.GetPriceSentences(UnitRecruit, false);
					LocalizationManager lm = LocalizationManager.Instance;
					string dlgTitle = lm.GetLocalizedText("Confirm Purchase");
					string dlgMessage = lm.GetLocalizedText("Get "+GOKHelper.GetUnitPurchaseDisplayName(UnitRecruit.classType));
					string dlgBtnYes = lm.GetLocalizedText("YES");
					string dlgBtnNo = lm.GetLocalizedText("NO");
					dlg = new MobileNativeDialog(dlgTitle, dlgMessage+priceSentences, dlgBtnYes, dlgBtnNo);
				}
				else
				{
					priceSentences = GOKHelper.GetPriceSentences(UnitRecruit, true);
					LocalizationManager lm = LocalizationManager.Instance;
					string dlgTitle = lm.GetLocalizedText("Not Enough Coins");
					string dlgMessage = lm.GetLocalizedText("Would you like to purchase "+GOKHelper.GetUnitPurchaseDisplayName(UnitRecruit.classType));			
					string dlgBtnYes = lm.GetLocalizedText("YES");
					string dlgBtnNo = lm.GetLocalizedText("NO");
					dlg = new MobileNativeDialog(dlgTitle, dlgMessage+priceSentences, dlgBtnYes, dlgBtnNo);
				}
				
				dlg.OnComplete += OnDialogComplete;
				BlockInputScreen.blockInputScreens[0].Activate(true, SwitchAtlasPanel.AtlasType.Tavern);
			}
			else
			{
				//directly purchase
				OnUnitRecruited(true, false);
			}
		}
		// Runs on every branch, so the panel closes and the handler is removed whatever the
		// choice.
		ConfirmationPanel.Close();
		ChoicePanel.onConfirm -= OnConfirm;
	}
	
	private void OnDialogComplete(MNDialogResult result)
	{
		RecruitPurchasedUnit(result, MNDialogResult.YES);
	}
	
	private void RecruitPurchasedUnit(MNDialogResult result, MNDialogResult defaultYes)
	{
		// Any result other than YES releases the input block and leaves the unit unowned.
		if(result == defaultYes) //the default btn yes
		{
			RecruitPurchasedUnit();
		}
		else
		{
			//back to tavern
			BlockInputScreen.blockInputScreens[0].DeActivate();
		}
	}
	
	private void RecruitPurchasedUnit()
	{
		try
		{
			string boostId = GOKHelper.GetUnitPurchaseId(UnitRecruit.classType);
			// On Android, an item already recorded as purchased is granted without a new purchase.
			if(Application.platform == RuntimePlatform.Android
				&& BaseIAPManager.Instance.IsItemPurchased(boostId))
			{
				GivePlayerPurchasedUnit();
			}
			else
			{
				BaseIAPManager.Instance.PurchaseItem(boostId);
				// The handler is attached after PurchaseItem returns, so it is skipped when that
				// call throws IAPManagerIsNotReadyException.
				BaseIAPManager.Instance.OnPurchaseFlowFinishedActionEventHandler += OnPurchaseFlowFinished;
			}
		}
		catch(IAPManagerIsNotReadyException)
		{
			ShowConnectionFailedDlgDeactivateBlock();
		}
	}
	
	private static void ShowConnectionFailedDlgDeactivateBlock()
	{
		LocalizationManager lm = LocalizationManager.Instance;
		string dlgTitle = lm.GetLocalizedText("Connection Failed");
		string dlgMessage = lm.GetLocalizedText("Failed to connect to the store. Please check your connection and try again.");
		string dlgButton = lm.GetLocalizedText("OK");
		MobileNativeMessage dlg = new MobileNativeMessage(dlgTitle, dlgMessage, dlgButton);
		
		BlockInputScreen.blockInputScreens[0].DeActivate();
	}
	
	private void OnPurchaseFlowFinished(UM_PurchaseResult result)
	{
		// Removed first, so one purchase flow triggers at most one grant.
		BaseIAPManager.Instance.OnPurchaseFlowFinishedActionEventHandler -= OnPurchaseFlowFinished;
		if(result.isSuccess)
		{
			GivePlayerPurchasedUnit();
		}
		else
		{
			ShowConnectionFailedDlgDeactivateBlock();
		}
	}
	
	private void GivePlayerPurchasedUnit()
	{
		// Store grants never deduct coins.
		OnUnitRecruited(true, false);
			
		LocalizationManager lm = LocalizationManager.Instance;
		string dlgTitle = lm.GetLocalizedText("Purchase successful");
		string dlgMessage = lm.GetLocalizedText("Congratulations, you may now summon "+GOKHelper.GetUnitPurchaseDisplayName(UnitRecruit.classType)+"!");
		string dlgButton = lm.GetLocalizedText("OK");
		MobileNativeMessage dlg = new MobileNativeMessage(dlgTitle, dlgMessage, dlgButton);
		
		BlockInputScreen.blockInputScreens[0].DeActivate();
	}
	
	public void OnUnitRecruited(bool _recruited, bool willReduceCoins)
	{
		if(_recruited)
		{
			RecruitUnit(UnitRecruit, willReduceCoins);
			
			Helper.ChangeSprite(ownedImage,UNITS_OWNED_STRING);
			
			UpdateCardStatus();
		}
	}
	
	private void OnConfirm_NotEnoughResource(bool _confirm)
	{
		NotEnoughResourcePanel.Close();
		ChoicePanel.onConfirm -= OnConfirm_NotEnoughResource;
	}
	
	public static void RecruitUnit(GameData.UnitRecruit _recruit, bool willReduceCoins)
	{
		_recruit.owned = true;
		MainController.PlayAudio_SoundEffect_UI("SFX_Reward_CardUnlock");
		if(willReduceCoins)
		{
			BaseResourceManager.Instance.DeductCoins(_recruit.price);
			TavernPanel.UpdateCoinsLabel();
		}
		// Owned state is written to save data right away.
		SaveDataController.Instance.UpdateUnitEnemyCollection();
		SaveDataController.Instance.SaveGameData(false);
	}
	
	protected void Awake()
	{
		buyBtn = GetComponent<UiButtonController>();
	}
	
	protected void OnDisable()
	{
		buyBtn.onButtonClick-=OnCardClick;
	}
	
	protected void OnEnable()
	{
		// The tap handler is attached only while the card is enabled, matching the removal in
		// OnDisable.
		buyBtn.onButtonClick+=OnCardClick;
	}
}
