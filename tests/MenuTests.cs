/*
 * Covers the main menu: tavern tabs and closing, quest rewards, recruiting with coins or through
 * the store, the encyclopedia, comic pages and atlas switching. Each test rebuilds the scene
 * through MenuScene, clicks with MenuScene.Click, steps time with EngineHost and captures console
 * output with Printed.While to check sounds, dialog text and errors. Outcomes are read both from
 * live objects and from the save on disk. The player starts with 500 coins, and native dialogs are
 * answered through MobileNativeDialog.Pending.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Unit = PlayerController.ClassType;
using Enemy = EnemyController.ClassType;

public class MenuTests
{
	#region Tavern, encyclopedia, comics and atlases
	[Fact]
	public void Tavern_OpensOnQuests_SwitchesTabs_ClosesOnceByButton()
	{
		Kit.NewScene();
		TavernPanel tavern = MenuScene.BuildTavern();
		MenuScene.OpenTavern();
		Assert.True(UiMenuController.PanelIsOpen(MenuPanel.Type.Tavern));
		// Opening the tavern scales its container to one, shows 500 coins, loads the tavern
		// texture and starts on the quest tab.
		Assert.Equal(Vector3.one, tavern.uiContainer.localScale);
		Assert.Equal("500", tavern.coinsLabel.text);
		Assert.Equal(TextureInfoState.Loaded, Texture(NGUIAtlasManager.TAVERN_PATH).currentState);
		Assert.True(tavern.questPanel.gameObject.activeSelf);
		MenuScene.Click(tavern.recruitBtn);
		Assert.True(tavern.recruitPanel.gameObject.activeSelf);
		Assert.False(tavern.questPanel.gameObject.activeSelf);
		Assert.True(tavern.recruitBtn.highlight.enabled);
		// Both close clicks share one capture, so a single SFX_Tap_1 shows that the second click
		// on a closing tavern does nothing; closing also hides the recruit tab and unloads the
		// texture.
		string output = Printed.While(() =>
		{
			MenuScene.Click(tavern.closeBtn);
			MenuScene.Click(tavern.closeBtn);
		});
		EngineHost.Run(0.3f);
		Assert.Equal(1, Count(output, "SFX_Tap_1"));
		Assert.False(UiMenuController.PanelIsOpen(MenuPanel.Type.Tavern));
		Assert.Equal(Vector3.zero, tavern.uiContainer.localScale);
		Assert.False(tavern.recruitPanel.gameObject.activeSelf);
		Assert.Equal(TextureInfoState.Unloaded, Texture(NGUIAtlasManager.TAVERN_PATH).currentState);
	}

	[Fact]
	public void Quests_ClaimGrantsCoinsAndSaves_ClaimedQuestHasNoCardOnReopen()
	{
		Kit.NewScene();
		TavernPanel tavern = MenuScene.BuildTavern();
		MenuScene.OpenTavern();
		QuestCard[] cards = MenuScene.QuestCards(tavern);
		Assert.Equal(new[] { "Win your first battle", "Recruit a Knight", "Defeat the Troll Warlord" }, cards.Select(c => c.title.text));
		// Claiming the second quest opens a reward whose button adds 200 coins, from 500 to 700,
		// and saves them with the claimed flag; after the tavern is closed and reopened, only two
		// cards remain.
		MenuScene.Click(cards[1].claimBtn);
		EngineHost.Run(0.5f);
		QuestReward reward = UnityEngine.Object.FindObjectOfType<QuestReward>();
		Assert.True(reward.coinReward2.enabled);
		MenuScene.Click(reward.uiButton);
		EngineHost.Run(0.5f);
		Assert.Equal(700, MenuScene.Coins());
		Assert.Equal("700", tavern.coinsLabel.text);
		SaveSlot save = MenuScene.ReadSave();
		Assert.Equal(700, save.coins);
		Assert.True(save.unlockedQuests.Single(q => q.id == "Recruit a Knight").claimed);
		Assert.False(UiMenuController.PanelIsOpen(MenuPanel.Type.Tavern_Quest_Reward));
		MenuScene.Click(tavern.closeBtn);
		EngineHost.Run(0.3f);
		TavernPanel.CloseSubPanels();
		MenuScene.OpenTavern();
		Assert.Equal(new[] { "Win your first battle", "Defeat the Troll Warlord" }, MenuScene.QuestCards(tavern).Select(c => c.title.text));
	}

	[Fact]
	public void Recruit_ShowsCards_BuyingWithCoinsDeductsAndOwnsAndSaves()
	{
		TavernPanel tavern = RecruitTab();
		Assert.Equal(4, tavern.recruitPanel.GetComponentsInChildren<RecruitCard>().Length);
		Assert.Equal("units_owned", MenuScene.RecruitCardOf(Unit.Mage).ownedImage.spriteName);
		RecruitCard knight = MenuScene.RecruitCardOf(Unit.Knight);
		// The knight costs 300, so confirming leaves 200 coins; ownership and the new balance
		// reach the save, and the confirmation closes. The mage card already shows as owned.
		Assert.Equal("300", knight.price.text);
		MenuScene.Click(knight);
		ConfirmationPanel confirmation = UnityEngine.Object.FindObjectOfType<ConfirmationPanel>();
		Assert.Equal("Recruit Knight?", confirmation.message.text);
		MenuScene.Click(confirmation.yesBtn);
		Assert.Equal(200, MenuScene.Coins());
		Assert.Equal("200", tavern.coinsLabel.text);
		Assert.True(knight.UnitRecruit.owned);
		Assert.Equal("units_owned", knight.ownedImage.spriteName);
		Assert.False(UiMenuController.PanelIsOpen(MenuPanel.Type.Confirmation));
		SaveSlot save = MenuScene.ReadSave();
		Assert.True(save.unlockedUnits.Single(u => u.classType == Unit.Knight).owned);
		Assert.Equal(200, save.coins);
	}

	[Fact]
	public void Encyclopedia_FindsListedClasses_NullForHiddenOnes()
	{
		Kit.NewScene();
		MenuScene.BuildEncyclopedia();
		// Listed classes return their details, with Knight at 150 and Morguk at 1500 health;
		// Summoner and RingMaster return null.
		Assert.Equal(150, EncyclopediaController.GetPlayerClassDetail(Unit.Knight).characterDetail.health);
		Assert.Equal(1500, EncyclopediaController.GetEnemyClassDetail(Enemy.Morguk).characterDetail.health);
		Assert.Null(EncyclopediaController.GetPlayerClassDetail(Unit.Summoner));
		Assert.Null(EncyclopediaController.GetEnemyClassDetail(Enemy.RingMaster));
	}

	[Fact]
	public void Comic_ElementsFadeInOneByOne_NextPage_CloseAll()
	{
		Kit.NewScene();
		ComicPanel first = MenuScene.ComicPage("op1", "op2", 2);
		ComicPanel second = MenuScene.ComicPage("op2", "", 2);
		UiMenuController.ComicBG.alpha = 1f;
		first.enabled = true;
		// Elements fade in one by one: the second is still hidden at 1.5 s and shown by 3.5 s,
		// when the element count is at its maximum. The next page runs its own sequence, and
		// CloseAll clears the background and every element and disables the page.
		EngineHost.Run(1.5f);
		Assert.Equal("alphas 1 0", MenuScene.Alphas(first));
		EngineHost.Run(2f);
		Assert.Equal("alphas 1 1", MenuScene.Alphas(first));
		Assert.True(first.ElementCountIsMax);
		Assert.Same(second, first.GoToNextPage());
		first.enabled = false;
		second.enabled = true;
		EngineHost.Run(1.1f);
		Assert.Equal("alphas 1 0", MenuScene.Alphas(second));
		ComicPanel.CloseAll();
		Assert.Equal(0f, UiMenuController.ComicBG.alpha);
		Assert.Equal("alphas 0 0", MenuScene.Alphas(second));
		Assert.False(second.enabled);
	}

	[Fact]
	public void Atlas_RefSdHd_StripRefill_Rigidbodies()
	{
		Kit.NewScene();
		NGUIAtlasManager manager = MenuScene.BuildAtlasScene();
		// Commands are sent as messages by method name. They swap the comic sprite to its
		// reference atlas and then to SD or HD replacements; strip empties the material's texture
		// and refill brings back the HD one.
		manager.SendMessage("GetUISpriteReferences");
		UISprite comic = manager.sprites.Single(s => s.name == "Comic Page");
		UISprite logo = manager.sprites.Single(s => s.name == "Logo");
		manager.SendMessage("ChangeAtlasToRef");
		Assert.Equal("Comic_OPRef", comic.atlas.name);
		manager.SendMessage("ChangeToSDAtlas");
		Assert.Equal("Comic_OP", comic.atlas.replacement.name);
		manager.SendMessage("ChangeToHDAtlas");
		Assert.Equal("Comic_OP_HD", comic.atlas.replacement.name);
		Assert.Equal(Path.GetFileName(NGUIAtlasManager.GOK_PATH), logo.atlas.replacement.name);
		manager.SendMessage("StripEmptyTexture");
		Assert.Null(comic.atlas.spriteMaterial.mainTexture);
		manager.SendMessage("RefillTexture");
		Assert.Equal("Comic_OP_HD", comic.atlas.spriteMaterial.mainTexture.name);
		Assert.Equal(Path.GetFileName(NGUIAtlasManager.GOK_PATH), logo.atlas.spriteMaterial.mainTexture.name);
		// After AddRigidbody, every collider is a trigger with a kinematic rigidbody that uses no
		// gravity.
		manager.SendMessage("AddRigidbody");
		foreach (Collider collider in UnityEngine.Object.FindObjectsOfType<Collider>())
		{
			Assert.True(collider.isTrigger);
			Assert.True(collider.GetComponent<Rigidbody>().isKinematic);
			Assert.False(collider.GetComponent<Rigidbody>().useGravity);
		}
		// A sprite on the MAIN_MENU_640 atlas gets no SD replacement.
		UISprite menu = new GameObject("Main Menu").AddComponent<UISprite>();
		menu.atlas = Resources.Load(NGUIAtlasManager.MAIN_MENU_640, typeof(UIAtlas)) as UIAtlas;
		manager.SendMessage("GetUISpriteReferences");
		manager.SendMessage("ChangeToSDAtlas");
		Assert.Null(menu.atlas.replacement);
		// Neither a sprite with no atlas nor an atlas info whose referenceAtlases is null may make
		// the later commands throw, and the comic sprite keeps its HD texture.
		new GameObject("Blank").AddComponent<UISprite>();
		((BetterList<UIAtlasInfo>)Kit.Get(manager, "RefAtlasInfos"))[0].referenceAtlases = null;
		manager.SendMessage("GetUISpriteReferences");
		string output = Printed.While(() =>
		{
			foreach (string command in new[] { "ChangeToHDAtlas", "StripEmptyTexture", "RefillTexture" }) manager.SendMessage(command);
		});
		Assert.DoesNotContain("Exception", output);
		Assert.Equal("Comic_OP_HD", comic.atlas.spriteMaterial.mainTexture.name);
	}
	#endregion

	#region Rules
	[Fact]
	public void Recruit_OwnedUnitOrNoAnswer_ChangesNothing()
	{
		RecruitTab();
		// Clicking an owned unit opens no confirmation. Answering no for the knight closes the
		// confirmation, leaves 500 coins and the knight unowned, and writes no save file.
		MenuScene.Click(MenuScene.RecruitCardOf(Unit.Mage));
		Assert.False(UiMenuController.PanelIsOpen(MenuPanel.Type.Confirmation));
		RecruitCard knight = MenuScene.RecruitCardOf(Unit.Knight);
		MenuScene.Click(knight);
		MenuScene.Click(UnityEngine.Object.FindObjectOfType<ConfirmationPanel>().noBtn);
		Assert.False(UiMenuController.PanelIsOpen(MenuPanel.Type.Confirmation));
		Assert.False(knight.UnitRecruit.owned);
		Assert.Equal(500, MenuScene.Coins());
		Assert.False(File.Exists(SaveDataController.SavePath));
	}

	[Theory]
	[InlineData(MNDialogResult.NO)]
	[InlineData(MNDialogResult.YES)]
	public void Recruit_NotEnoughCoins_OffersTheStore_UnpaidGrantsNothing(MNDialogResult _answer)
	{
		RecruitTab();
		RecruitCard archer = MenuScene.RecruitCardOf(Unit.Archer);
		MenuScene.Click(archer);
		string offer = Printed.While(() => MenuScene.Click(UnityEngine.Object.FindObjectOfType<ConfirmationPanel>().yesBtn));
		// At 500 coins the archer is 300 short, so it costs 800 and the store is offered instead.
		// Input stays blocked until the native dialog is answered, and only YES tries the store,
		// printing Connection Failed; either way nothing is owned or spent.
		Assert.Contains("Not Enough Coins: Would you like to purchase Archer for $1.99? You are 300 coins short", offer);
		Assert.True(MenuScene.Blocked());
		string answer = Printed.While(() =>
		{
			MobileNativeDialog.Pending.Answer(_answer);
			EngineHost.Frame();
		});
		Assert.Equal(_answer == MNDialogResult.YES, answer.Contains("Connection Failed"));
		Assert.False(MenuScene.Blocked());
		Assert.False(archer.UnitRecruit.owned);
		Assert.Equal(500, MenuScene.Coins());
	}

	[Theory]
	[InlineData(false, "Connection Failed", false)]
	[InlineData(true, "Purchase successful", true)]
	public void Recruit_StoreOnlyUnit_GrantedOnlyWhenPaid(bool _paid, string _message, bool _owned)
	{
		RecruitTab();
		// The Tanker is sold only through the store: marking its purchase ID as bought beforehand
		// makes the YES answer succeed, and otherwise the purchase fails.
		if (_paid) BaseIAPManager.Instance.SetItemPurchased(GOKHelper.GetUnitPurchaseId(Unit.Tanker));
		RecruitCard tanker = MenuScene.RecruitCardOf(Unit.Tanker);
		string output = Printed.While(() =>
		{
			MenuScene.Click(tanker);
			MobileNativeDialog.Pending.Answer(MNDialogResult.YES);
			EngineHost.Frame();
		});
		Assert.Contains("Confirm Purchase: Get Tanker for $0.99?", output);
		Assert.Contains(_message, output);
		Assert.Equal(_owned, tanker.UnitRecruit.owned);
		// Ownership has to match in the save as well, where a missing save file counts as not
		// owned; coins never change.
		Assert.Equal(_owned, File.Exists(SaveDataController.SavePath) && MenuScene.ReadSave().unlockedUnits.Single(u => u.classType == Unit.Tanker).owned);
		Assert.Equal(500, MenuScene.Coins());
		Assert.False(MenuScene.Blocked());
	}

	[Theory]
	[InlineData(MenuPanel.Type.Confirmation, true)]
	[InlineData(MenuPanel.Type.Tavern, false)]
	public void Tavern_Escape_ClosesOnlyWithoutAnOverlay(MenuPanel.Type _openPanel, bool _staysOpen)
	{
		Kit.NewScene();
		TavernPanel tavern = MenuScene.BuildTavern();
		MenuScene.OpenTavern();
		// Escape closes the tavern only when no confirmation is open over it; otherwise the tavern
		// stays open at scale one.
		UiMenuController.OpenPanel(_openPanel);
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Run(0.3f);
		Assert.Equal(_staysOpen, UiMenuController.PanelIsOpen(MenuPanel.Type.Tavern));
		Assert.Equal(_staysOpen ? Vector3.one : Vector3.zero, tavern.uiContainer.localScale);
	}

	[Theory]
	[InlineData(3, 0, true)]
	[InlineData(2, 1, false)]
	public void Quests_EmptyMessageOnlyWhenEveryQuestIsClaimed(int _claimed, int _cards, bool _message)
	{
		Kit.NewScene();
		TavernPanel tavern = MenuScene.BuildTavern();
		// The first _claimed quests are marked claimed before the tavern opens. With all three
		// claimed there are no cards and all four "No Quest Msg" labels are enabled; with two
		// claimed there is one card and the labels stay disabled.
		for (int i = 0; i < _claimed; i++) SaveDataController.Instance.UnlockedQuests[i].claimed = true;
		MenuScene.OpenTavern();
		Assert.Equal(_cards, MenuScene.QuestCards(tavern).Length);
		UILabel[] labels = tavern.questPanel.GetComponentsInChildren<UILabel>().Where(l => l.name.StartsWith("No Quest Msg")).ToArray();
		Assert.Equal(4, labels.Length);
		Assert.All(labels, l => Assert.Equal(_message, l.enabled));
		Assert.Equal("You have completed all available Quests.", labels[0].text);
	}

	[Fact]
	public void Quests_CloseThenInit_ReusesThePooledCards()
	{
		Kit.NewScene();
		TavernPanel tavern = MenuScene.BuildTavern();
		MenuScene.OpenTavern();
		QuestCard[] before = MenuScene.QuestCards(tavern);
		TavernPanel.CloseSubPanels();
		// CloseSubPanels leaves no active cards. Init then brings back three cards that all come
		// from the earlier set, and counting inactive ones there are still three, so no new cards
		// are made.
		Assert.Empty(MenuScene.QuestCards(tavern));
		tavern.questPanel.Init();
		QuestCard[] after = MenuScene.QuestCards(tavern);
		Assert.Equal(3, after.Length);
		Assert.All(after, card => Assert.Contains(card, before));
		Assert.Equal(3, tavern.questPanel.GetComponentsInChildren<QuestCard>(true).Length);
	}

	[Theory]
	[InlineData(-50, "0")]
	[InlineData(250, "250")]
	public void CoinsLabel_NeverShowsNegativeCoins(int _coins, string _label)
	{
		Kit.NewScene();
		TavernPanel tavern = MenuScene.BuildTavern();
		MenuScene.OpenTavern();
		// Negative coins show as 0, and other values show as they are.
		SaveDataController.Instance.Slot.coins = _coins;
		TavernPanel.UpdateCoinsLabel();
		Assert.Equal(_label, tavern.coinsLabel.text);
	}

	[Fact]
	public void Comic_TapDuringTheWait_ShowsThePendingElementAtOnce()
	{
		Kit.NewScene();
		ComicPanel page = MenuScene.ComicPage("tap", "", 2);
		page.enabled = true;
		EngineHost.Run(1.2f);
		Assert.Equal("alphas 1 0", MenuScene.Alphas(page));
		// Tapping while the second element waits starts its fade at once, so half a second later
		// its alpha is part way, between 0.3 and 0.7.
		page.ShowNextComic();
		EngineHost.Run(0.5f);
		Assert.InRange(page.elements[1].sprite.alpha, 0.3f, 0.7f);
	}

	[Theory]
	[InlineData("self")]
	[InlineData("")]
	public void Comic_NoNextPage_WhenNoneOrItself(string _nextPage)
	{
		Kit.NewScene();
		// A next page that is empty or names the page itself yields null.
		Assert.Null(MenuScene.ComicPage("self", _nextPage, 1).GoToNextPage());
	}

	#endregion

	/// <summary>A tavern opened on its recruit tab.</summary>
	static TavernPanel RecruitTab()
	{
		// Each caller gets a fresh scene here, so the tests that use RecruitTab skip their own
		// Kit.NewScene.
		Kit.NewScene();
		TavernPanel tavern = MenuScene.BuildTavern();
		MenuScene.OpenTavern();
		MenuScene.Click(tavern.recruitBtn);
		return tavern;
	}

	static TextureInfo Texture(string _path)
	{
		// Returns the first entry in the manager's textureInfos list with this path, or null when
		// no entry matches.
		foreach (TextureInfo info in (BetterList<TextureInfo>)Kit.Get(TextureResourceManager.Instance, "textureInfos")) if (info.texturePath == _path) return info;
		return null;
	}

	static int Count(string _text, string _part)
	{
		// Splitting on _part gives one more piece than there are non-overlapping matches;
		// "SFX_Tap_1" alone splits into two empty pieces and counts as 1.
		return _text.Split(_part).Length - 1;
	}
}
