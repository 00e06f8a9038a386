using System.IO;
using System.Reflection;
using LitJson;
using UnityEngine;
using Unit = PlayerController.ClassType;
using Enemy = EnemyController.ClassType;

/// <summary>
/// The menu: the tavern over the level-select screen (tabs, quests and their rewards, unit
/// recruiting with coins and through the store), the encyclopedia, the comic pages, then the
/// editor's atlas tools on a scene of sprites.
/// </summary>
public static class MenuScene
{
	/// <summary>The textures TavernPanel.Open loads: the 640/750 variant, the 768 one, the tavern's.</summary>
	public static readonly string[] TAVERN_TEXTURES = { NGUIAtlasManager.ATLAS_640, NGUIAtlasManager.UPGRADE_BG_PATH, NGUIAtlasManager.TAVERN_PATH };

	public static void Run()
	{
		Kit.NewScene();
		TavernPanel tavern = BuildTavern();
		RunTavernAndQuests(tavern);
		RunRecruits(tavern);
		RunTavernClose(tavern);
		RunEncyclopedia();
		RunComics();
		RunAtlases();
	}

	static void RunTavernAndQuests(TavernPanel _tavern)
	{
		Kit.Log("== Tavern: the level-select screen's tavern button ==");
		OpenTavern();
		Kit.Log("tavern open " + IsOpen(MenuPanel.Type.Tavern) + ", scale " + _tavern.uiContainer.localScale + ", coins label " + _tavern.coinsLabel.text);
		Kit.Log("textures:" + Textures());
		Kit.Log("tabs:" + Tabs(_tavern));
		Kit.Log("== Quests ==");
		QuestCard[] cards = QuestCards(_tavern);
		PrintQuestCards(_tavern);
		QuestReward reward = Object.FindObjectOfType<QuestReward>();
		Kit.Log("claim '" + cards[1].title.text + "'");
		Click(cards[1].claimBtn);
		EngineHost.Run(0.5f);
		Kit.Log("reward y " + reward.transform.localPosition.y + ", coin panel 2 " + reward.coinReward2.enabled + ", star particle " + UiLevelSelectController.StarParticle.enabled);
		Kit.Log("mistake: claim '" + cards[2].title.text + "' while the reward is open");
		Click(cards[2].claimBtn);
		Kit.Log("coin panel 3 " + reward.coinReward3.enabled + " (the open reward stays)");
		Click(reward.uiButton);
		EngineHost.Run(0.5f);
		SaveSlot save = ReadSave();
		Kit.Log("reward clicked: label " + _tavern.coinsLabel.text + ", reward y " + reward.transform.localPosition.y + "; save: coins " + save.coins + ", claimed " + Claimed(save));
		PrintQuestCards(_tavern);
	}

	static void RunRecruits(TavernPanel _tavern)
	{
		Kit.Log("== Recruit tab ==");
		Click(_tavern.recruitBtn);
		Kit.Log("tabs:" + Tabs(_tavern));
		foreach (RecruitCard card in _tavern.recruitPanel.GetComponentsInChildren<RecruitCard>()) PrintRecruitCard(card);
		ConfirmationPanel confirmation = Object.FindObjectOfType<ConfirmationPanel>();
		Click(RecruitCardOf(Unit.Mage));
		Kit.Log("click Mage (owned): confirmation open " + IsOpen(MenuPanel.Type.Confirmation) + "; click Knight");
		Click(RecruitCardOf(Unit.Knight));
		Kit.Log("confirmation open " + IsOpen(MenuPanel.Type.Confirmation) + ": '" + confirmation.message.text + "' price " + confirmation.price.text);
		Kit.Log("mistake: click Archer while the confirmation is open");
		Click(RecruitCardOf(Unit.Archer));
		Kit.Log("confirmation still: '" + confirmation.message.text + "'");
		Click(confirmation.noBtn);
		Kit.Log("No: confirmation open " + IsOpen(MenuPanel.Type.Confirmation) + ", coins " + Coins());
		Click(RecruitCardOf(Unit.Knight));
		Click(confirmation.yesBtn);
		Kit.Log("Yes: coins " + Coins() + " (label " + _tavern.coinsLabel.text + "), save file owns " + Owned(ReadSave()));
		PrintRecruitCard(RecruitCardOf(Unit.Knight));
		Kit.Log("mistake: click Archer (800 coins) with " + Coins() + " coins, Yes");
		Click(RecruitCardOf(Unit.Archer));
		Click(confirmation.yesBtn);
		Kit.Log("input blocked " + Blocked() + "; answer NO");
		MobileNativeDialog.Pending.Answer(MNDialogResult.NO);
		Kit.Log("input blocked " + Blocked() + ", coins " + Coins());
		Kit.Log("click Tanker (store only), answer YES");
		Click(RecruitCardOf(Unit.Tanker));
		MobileNativeDialog.Pending.Answer(MNDialogResult.YES);
		EngineHost.Frame();
		Kit.Log("input blocked " + Blocked() + ", coins " + Coins() + ", save file owns " + Owned(ReadSave()));
		PrintRecruitCard(RecruitCardOf(Unit.Tanker));
		Click(_tavern.mapBtn);
		Click(_tavern.bundleBtn);
		Kit.Log("tabs:" + Tabs(_tavern));
	}

	static void RunTavernClose(TavernPanel _tavern)
	{
		Kit.Log("== Tavern close ==");
		Click(_tavern.recruitBtn);
		Click(RecruitCardOf(Unit.Archer));
		Kit.Log("Escape while the confirmation is open");
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Frame();
		Kit.Log("tavern open " + IsOpen(MenuPanel.Type.Tavern) + ", scale " + _tavern.uiContainer.localScale);
		Click(Object.FindObjectOfType<ConfirmationPanel>().noBtn);
		Kit.Log("Escape");
		EngineHost.KeyDown(KeyCode.Escape);
		EngineHost.Frame();
		Kit.Log("mistake: the close button while closing");
		Click(_tavern.closeBtn);
		EngineHost.Run(0.3f);
		Kit.Log("tavern open " + IsOpen(MenuPanel.Type.Tavern) + ", scale " + _tavern.uiContainer.localScale + ", tabs:" + Tabs(_tavern));
		Kit.Log("textures:" + Textures());
		UiLevelSelectController select = Object.FindObjectOfType<UiLevelSelectController>();
		Kit.Log("level select: currency shown " + select.currencyContainers[0].activeSelf + ", quest alert " + select.questAlert.enabled + ", scale " + select.uiContainer.localScale);
		TavernPanel.CloseSubPanels();
		Kit.Log("quest cards closed: " + QuestCards(_tavern).Length + " shown");
		OpenTavern();
		Kit.Log("reopened: tavern open " + IsOpen(MenuPanel.Type.Tavern) + ", coins label " + _tavern.coinsLabel.text + ", textures:" + Textures());
		PrintQuestCards(_tavern);
		Click(_tavern.closeBtn);
		EngineHost.Run(0.3f);
		Kit.Log("closed by button: tavern open " + IsOpen(MenuPanel.Type.Tavern) + ", scale " + _tavern.uiContainer.localScale);
	}

	static void RunEncyclopedia()
	{
		Kit.Log("== Encyclopedia ==");
		BuildEncyclopedia();
		foreach (Unit type in new[] { Unit.Knight, Unit.Archer, Unit.Summoner })
		{
			PlayerClassDetail detail = EncyclopediaController.GetPlayerClassDetail(type);
			Kit.Log("unit " + type + ": " + (detail == null ? "none" : "HP " + detail.characterDetail.health + ", damage " + detail.characterDetail.damage));
		}
		foreach (Enemy type in new[] { Enemy.Goblin, Enemy.Morguk, Enemy.RingMaster })
		{
			EnemyClassDetail detail = EncyclopediaController.GetEnemyClassDetail(type);
			Kit.Log("enemy " + type + ": " + (detail == null ? "none" : "HP " + detail.characterDetail.health + ", range " + detail.characterDetail.range));
		}
	}

	static void RunComics()
	{
		Kit.Log("== Comic pages ==");
		ComicPanel first = ComicPage("op1", "op2", 3, "Music_Comic_OP");
		ComicPage("op2", "op2", 2);
		UiMenuController.ComicBG.alpha = 1f;
		first.enabled = true;
		EngineHost.Run(1.5f);
		Kit.Log("1.5 s: " + Alphas(first) + "; tap during the wait");
		first.ShowNextComic();
		EngineHost.Run(0.5f);
		Kit.Log("0.5 s later: " + Alphas(first));
		EngineHost.Run(2.6f);
		Kit.Log("2.6 s later: " + Alphas(first) + ", all shown " + first.ElementCountIsMax);
		ComicPanel second = first.GoToNextPage();
		first.enabled = false;
		second.enabled = true;
		EngineHost.Run(1.1f);
		Kit.Log("page " + second.id + ": " + Alphas(second));
		Kit.Log("mistake: page " + second.id + " names itself as next: next page " + (second.GoToNextPage() == null ? "none" : "found"));
		ComicPanel.CloseAll();
		Kit.Log("close all: backdrop " + UiMenuController.ComicBG.alpha + ", " + Alphas(first) + ", " + Alphas(second) + ", enabled " + first.enabled + "/" + second.enabled);
	}

	static void RunAtlases()
	{
		Kit.Log("== Atlas tools (the editor, on a scene of sprites) ==");
		Kit.NewScene();
		NGUIAtlasManager manager = BuildAtlasScene();
		manager.SendMessage("GetUISpriteReferences");
		Kit.Log("sprites: " + manager.sprites.Length);
		foreach (string command in new[] { "ChangeAtlasToRef", "ChangeToSDAtlas", "ChangeToHDAtlas", "StripEmptyTexture", "RefillTexture" })
		{
			manager.SendMessage(command);
			Kit.Log(command + ":" + AtlasState(manager));
		}
		Kit.Log("(the Logo's atlas has no HD variant: it keeps its SD replacement)");
		manager.SendMessage("AddRigidbody");
		foreach (Collider collider in Object.FindObjectsOfType<Collider>())
		{
			Rigidbody body = collider.GetComponent<Rigidbody>();
			Kit.Log(collider.name + ": trigger " + collider.isTrigger + ", kinematic " + body.isKinematic + ", gravity " + body.useGravity);
		}
		foreach (int height in new[] { 640, 720, 768 })
		{
			Camera.main.pixelHeight = height;
			manager.StartCoroutine(manager.LoadAtlas(TAVERN_TEXTURES[0], TAVERN_TEXTURES[0], TAVERN_TEXTURES[1]));
			Kit.Log("height " + height + " (" + GOKHelper.GetAtlasPhoneType() + ") load:" + Textures());
			manager.UnloadAtlas(TAVERN_TEXTURES[0], TAVERN_TEXTURES[0], TAVERN_TEXTURES[1]);
			Kit.Log("  unload:" + Textures());
		}
	}

	#region Builders
	/// <summary>The menu's camera, managers, menu controller, level-select screen and tavern textures.</summary>
	public static void BuildMenu()
	{
		Kit.MainCamera().pixelHeight = 640;
		Kit.Add<NGUIAtlasManager>(Kit.Object("NGUIAtlasManager"));
		Kit.Add<TextureResourceManager>(Kit.Object("TextureResourceManager"));
		Kit.Add<UiMenuController>(Kit.Object("Menu"), "comicBG", Widget<UISprite>(null, "Comic BG"), "blackScreen", Widget<UISprite>(null, "Black Screen"));
		GameObject select = Kit.Object("Level Select");
		Transform particle = Kit.Object("Star Particle", select.transform).transform;
		Transform[] stars = { Kit.Object("Star 1", particle).transform, Kit.Object("Star 2", particle).transform, Kit.Object("Star 3", particle).transform };
		Kit.Add<UiLevelSelectController>(select, "uiContainer", Kit.Object("UI Container", select.transform).transform,
			"currencyContainers", new[] { Kit.Object("Coins Container", select.transform), Kit.Object("Gems Container", select.transform) },
			"questAlert", Widget<UISprite>(select.transform, "Quest Alert"), "starParticle", Kit.Add<ParticleHandler>(particle.gameObject, "particles", stars));
		foreach (string path in TAVERN_TEXTURES) RegisterTexture(path);
	}

	/// <summary>The menu with the tavern, its tabs and panels, the reward popup, confirmation and input block.</summary>
	public static TavernPanel BuildTavern()
	{
		BuildMenu();
		GameObject go = Kit.Object("Tavern");
		Transform ui = Kit.Object("UI Container", go.transform).transform;
		GameObject questGo = Kit.Object("Quest Panel", ui);
		QuestPanel quests = Kit.Add<QuestPanel>(questGo, "uiGrid", ScrollGrid(questGo.transform), "questCardPrefab", QuestCardPrefab(),
			"noMsgFont", Kit.Add<UIFont>(EngineHost.NewPrefab("Tavern Font")));
		GameObject recruitGo = Kit.Object("Recruit Panel", ui);
		RecruitPanel recruits = Kit.Add<RecruitPanel>(recruitGo, "uiGrid", ScrollGrid(recruitGo.transform), "recruitCardPrefab", RecruitCardPrefab());
		TavernSubPanel[] subPanels = {
			SubPanel(TavernPanel.State.Quest, questGo, ui), SubPanel(TavernPanel.State.Recruit, recruitGo, ui),
			SubPanel(TavernPanel.State.Map, Kit.Object("Map Panel", ui), ui), SubPanel(TavernPanel.State.Bundle, Kit.Object("Bundle Panel", ui), ui) };
		UIAtlas atlas = Atlas("AtlasTavernUI", null);
		BuildQuestReward();
		GameObject confirm = Kit.Object("Confirmation");
		Widget<UISprite>(confirm.transform, "Background");
		Kit.Add<ConfirmationPanel>(confirm, "message", Widget<UILabel>(confirm.transform, "Message"), "price", Widget<UILabel>(confirm.transform, "Price"),
			"yesBtn", Widget<UiButtonController>(confirm.transform, "Yes Btn"), "noBtn", Widget<UiButtonController>(confirm.transform, "No Btn"), "atlases", new[] { atlas });
		GameObject block = Kit.Object("Block Input");
		Kit.Add<BoxCollider>(block).size = new Vector3(1024f, 768f, 1f);
		Kit.Add<BlockInputScreen>(block, "loadingIcon", Widget<UISprite>(block.transform, "Loading"), "atlases", new[] { atlas });
		return Kit.Add<TavernPanel>(go, "uiContainer", ui, "subPanels", subPanels, "questBtn", Tab(ui, "Quest Btn"), "recruitBtn", Tab(ui, "Recruit Btn"),
			"mapBtn", Tab(ui, "Map Btn"), "bundleBtn", Tab(ui, "Bundle Btn"), "closeBtn", Widget<UiButtonController>(ui, "Close Btn"),
			"coinsLabel", Widget<UILabel>(ui, "Coins Label"), "questPanel", quests, "recruitPanel", recruits);
	}

	/// <summary>A quest card: title, reward stars, claim button.</summary>
	public static GameObject QuestCardPrefab()
	{
		GameObject go = EngineHost.NewPrefab("Quest Card");
		Transform card = go.transform;
		QuestCardReward reward = new QuestCardReward { star_1 = Stars(card, 1), star_2 = Stars(card, 2), star_3 = Stars(card, 3) };
		Kit.Add<QuestCard>(go, "title", Widget<UILabel>(card, "Title"), "reward", reward, "claimBtn", Widget<UiButtonController>(card, "Claim Btn"));
		return go;
	}

	/// <summary>A recruit card, itself the buy button.</summary>
	public static GameObject RecruitCardPrefab()
	{
		GameObject go = EngineHost.NewPrefab("Recruit Card");
		Transform card = go.transform;
		Kit.Add<UiButtonController>(go);
		Kit.Add<RecruitCard>(go, "image", Widget<UISprite>(card, "Image"), "name", Widget<UILabel>(card, "Name"), "desc", Widget<UILabel>(card, "Desc"),
			"price", Widget<UILabel>(card, "Price"), "coin", Widget<UISprite>(card, "Coin"), "ownedImage", Widget<UISprite>(card, "Owned"));
		return go;
	}

	public static EncyclopediaController BuildEncyclopedia()
	{
		return Kit.Add<EncyclopediaController>(Kit.Object("Encyclopedia"));
	}

	/// <summary>A comic page of _count hidden elements (in a menu, built when missing).</summary>
	public static ComicPanel ComicPage(string _id, string _nextPage, int _count, string _audio = "")
	{
		if (Object.FindObjectOfType<UiMenuController>() == null) BuildMenu();
		GameObject go = Kit.Object("Comic " + _id);
		ComicPanel.Element[] elements = new ComicPanel.Element[_count];
		for (int i = 0; i < _count; i++)
		{
			elements[i] = new ComicPanel.Element { sprite = Widget<UISprite>(go.transform, (i + 1).ToString()) };
			elements[i].sprite.alpha = 0f;
		}
		return Kit.Add<ComicPanel>(go, "id", _id, "nextPage", _nextPage, "comicAudio", _audio, "elements", elements);
	}

	/// <summary>
	/// The atlas tools' scene: every reference atlas, SD and HD atlases for comic and tavern, SD only
	/// for the logo's, a sprite on each, two buttons with colliders (one a trigger).
	/// </summary>
	public static NGUIAtlasManager BuildAtlasScene()
	{
		Kit.MainCamera();
		Kit.Add<TextureResourceManager>(Kit.Object("TextureResourceManager"));
		foreach (FieldInfo field in typeof(NGUIAtlasManager).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			string path = (string)field.GetValue(null);
			string refPath = path == NGUIAtlasManager.MAIN_MENU_640 ? path : path + "Ref";
			Atlas(Path.GetFileName(refPath), refPath);
		}
		foreach (string path in TAVERN_TEXTURES) RegisterTexture(path);
		Widget<UISprite>(null, "Comic Page").atlas = Variants(NGUIAtlasManager.COMIC_OP, true);
		Widget<UISprite>(null, "Tavern Sign").atlas = Variants(NGUIAtlasManager.TAVERN_PATH, true);
		Widget<UISprite>(null, "Logo").atlas = Variants(NGUIAtlasManager.GOK_PATH, false);
		Kit.Add<BoxCollider>(Kit.Object("Play Btn"));
		Kit.Add<BoxCollider>(Kit.Object("Shop Btn")).isTrigger = true;
		return Kit.Add<NGUIAtlasManager>(Kit.Object("NGUIAtlasManager"));
	}

	/// <summary>The SD atlas under _path, and the HD one when asked.</summary>
	static UIAtlas Variants(string _path, bool _hd)
	{
		if (_hd) Atlas(Path.GetFileName(_path) + "_HD", _path + "_HD", true);
		return Atlas(Path.GetFileName(_path), _path, true);
	}

	/// <summary>An atlas asset; a textured one draws the texture registered under its path.</summary>
	static UIAtlas Atlas(string _name, string _path, bool _textured = false)
	{
		Material material = _textured ? new Material { name = _name, mainTexture = RegisterTexture(_path) } : null;
		UIAtlas atlas = Kit.Add<UIAtlas>(EngineHost.NewPrefab(_name), "material", material);
		if (_path != null) EngineHost.RegisterAsset(_path, atlas.gameObject);
		return atlas;
	}

	static Texture2D RegisterTexture(string _path)
	{
		Texture2D texture = new Texture2D(1024, 1024) { name = Path.GetFileName(_path) };
		EngineHost.RegisterAsset(_path, texture);
		return texture;
	}

	static void BuildQuestReward()
	{
		GameObject go = Kit.Object("Quest Reward");
		UIPanel[] coins = new UIPanel[3];
		for (int i = 0; i < 3; i++)
		{
			coins[i] = Widget<UIPanel>(go.transform, "Coin Reward " + (i + 1));
			coins[i].enabled = false;
		}
		Kit.Add<QuestReward>(go, "coinReward1", coins[0], "coinReward2", coins[1], "coinReward3", coins[2],
			"spinningShine", Kit.Object("Spinning Shine", go.transform).transform, "uiButton", Widget<UiButtonController>(go.transform, "Reward Btn"));
	}

	/// <summary>A tab's scroll panel with its grid and right margin.</summary>
	static UIGrid ScrollGrid(Transform _panel)
	{
		Transform scroll = Widget<UIDraggablePanel>(_panel, "Scroll Panel").transform;
		Kit.Object("Margin Right Code", scroll);
		return Kit.Add<UIGrid>(Kit.Object("Grid", scroll), "cellWidth", 250f);
	}

	static TavernSubPanel SubPanel(TavernPanel.State _type, GameObject _panel, Transform _ui)
	{
		return new TavernSubPanel { type = _type, panel = Kit.Add<UIPanel>(_panel), label = Widget<UISprite>(_ui, _type + " Label") };
	}

	static UiButtonCustomController Tab(Transform _ui, string _name)
	{
		GameObject go = Kit.Object(_name, _ui);
		return Kit.Add<UiButtonCustomController>(go, "highlight", Widget<UISprite>(go.transform, "Highlight"));
	}

	static UISprite[] Stars(Transform _card, int _count)
	{
		UISprite[] stars = new UISprite[_count];
		for (int i = 0; i < _count; i++) stars[i] = Widget<UISprite>(_card, "Star " + _count + "-" + (i + 1));
		return stars;
	}

	static T Widget<T>(Transform _parent, string _name) where T : Component
	{
		return Kit.Add<T>(Kit.Object(_name, _parent));
	}
	#endregion

	#region Input and readings
	/// <summary>The level-select screen's tavern button: TavernPanel.Open, then the pop-open.</summary>
	public static void OpenTavern()
	{
		Object.FindObjectOfType<UiLevelSelectController>().StartCoroutine(TavernPanel.Open());
		EngineHost.Run(0.5f);
	}

	public static void Click(Component _button)
	{
		_button.SendMessage("OnClick");
	}

	static bool IsOpen(MenuPanel.Type _type)
	{
		return UiMenuController.PanelIsOpen(_type);
	}

	public static int Coins()
	{
		return BaseResourceManager.Instance.Coins;
	}

	public static bool Blocked()
	{
		return BlockInputScreen.blockInputScreens[0].CachedBoxCollider.enabled;
	}

	public static QuestCard[] QuestCards(TavernPanel _tavern)
	{
		return _tavern.questPanel.uiGrid.GetComponentsInChildren<QuestCard>();
	}

	public static RecruitCard RecruitCardOf(Unit _classType)
	{
		foreach (RecruitCard card in Object.FindObjectsOfType<RecruitCard>())
		{
			if (card.UnitRecruit.classType == _classType) return card;
		}
		return null;
	}

	public static SaveSlot ReadSave()
	{
		return JsonMapper.ToObject<SaveSlot>(File.ReadAllText(SaveDataController.SavePath));
	}

	public static string Textures()
	{
		string text = "";
		foreach (TextureInfo info in (BetterList<TextureInfo>)Kit.Get(TextureResourceManager.Instance, "textureInfos"))
		{
			text += " " + Path.GetFileName(info.texturePath) + "=" + info.currentState;
		}
		return text;
	}

	public static string Alphas(ComicPanel _page)
	{
		string text = "alphas";
		foreach (ComicPanel.Element element in _page.elements) text += " " + element.sprite.alpha.ToString("0.##");
		return text;
	}

	static string Tabs(TavernPanel _tavern)
	{
		string text = "";
		foreach (TavernSubPanel sub in _tavern.subPanels) text += " " + sub.type + (sub.panel.gameObject.activeSelf ? "[shown " : "[hidden ") + sub.label.alpha + "]";
		UiButtonCustomController[] tabs = { _tavern.questBtn, _tavern.recruitBtn, _tavern.mapBtn, _tavern.bundleBtn };
		text += ", highlighted:";
		foreach (UiButtonCustomController tab in tabs) if (tab.highlight.enabled) text += " " + tab.name;
		return text;
	}

	static void PrintQuestCards(TavernPanel _tavern)
	{
		QuestCard[] cards = QuestCards(_tavern);
		Kit.Log(cards.Length + " quest cards:");
		foreach (QuestCard card in cards)
		{
			int stars = card.reward.star_1[0].alpha > 0f ? 1 : card.reward.star_2[0].alpha > 0f ? 2 : card.reward.star_3[0].alpha > 0f ? 3 : 0;
			Kit.Log("  '" + card.title.text + "' x " + card.transform.localPosition.x + ", " + stars + " stars, claim button " + (card.claimBtn.gameObject.activeSelf ? "shown" : "hidden"));
		}
	}

	static void PrintRecruitCard(RecruitCard _card)
	{
		Kit.Log("  card " + _card.name.text + " (" + _card.image.spriteName + "): price " + (_card.price.alpha > 0f ? _card.price.text : "hidden") + ", " + _card.ownedImage.spriteName);
	}

	static string Claimed(SaveSlot _save)
	{
		string text = "";
		foreach (SaveSlot.UnlockedQuest quest in _save.unlockedQuests) if (quest.claimed) text += "'" + quest.id + "' ";
		return text;
	}

	static string Owned(SaveSlot _save)
	{
		string text = "";
		foreach (SaveSlot.UnlockedUnit unit in _save.unlockedUnits) if (unit.owned) text += unit.classType + " ";
		return text;
	}

	static string AtlasState(NGUIAtlasManager _manager)
	{
		string text = "";
		foreach (UISprite sprite in _manager.sprites)
		{
			UIAtlas replacement = sprite.atlas.replacement;
			Texture texture = sprite.atlas.spriteMaterial != null ? sprite.atlas.spriteMaterial.mainTexture : null;
			text += " " + sprite.name + "->" + sprite.atlas.name + (replacement != null ? "->" + replacement.name : "") + " tex " + (texture != null ? texture.name : "none") + ";";
		}
		return text;
	}
	#endregion
}
