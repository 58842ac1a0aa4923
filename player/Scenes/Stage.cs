/*
 * Builds the main menu scene in code. BuildStage loads the data and then fills an inactive canvas,
 * using StageWindow to make each hidden window with its close button. StageLevels, StageUpgrades
 * and StageAbilities fill the Levels, Upgrades and Abilities windows with the components and child
 * objects their scripts expect. StageLevels reads the mission list from TDDatabase.instance, so
 * Database has to run first. StageSceneItem and StageUpgradeElement build the mission item prefab
 * and the upgrade tree entries, and StageSprite makes sprites that carry only a name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BE;

namespace Player
{
	public static partial class Scenes
	{
		// The main menu: the mission list by chapter, the tower upgrades, the ability shop, the settings,
		// the donate and exchange windows, the message box and the loading screen. The canvas is built
		// inactive and switched on at the end, so its components wake with their inspector values set.
		static void BuildStage()
		{
			// Database runs first because StageLevels takes its chapters from the
			// TDDatabase.instance set here.
			Database();
			Camera(new Vector3(0, 10, -10), new Vector3(45, 0, 0));
			Audio();
			GameObject canvas = UI("Canvas", null, typeof(Canvas));
			canvas.SetActive(false);
			MenuLogic menu = canvas.AddComponent<MenuLogic>();
			canvas.AddComponent<MainMenuCheck>();
			canvas.AddComponent<Benchmark>();
			// The windows keep the order of names. Levels, at index 0, gets no canvas button,
			// because the chapter buttons open it instead.
			GameObject[] windows = new GameObject[4];
			string[] names = { "Levels", "Upgrades", "Abilities", "Settings" };
			for (int i = 0; i < names.Length; i++)
			{
				GameObject window = windows[i] = StageWindow(names[i], canvas);
				// window is declared inside the loop body, so each lambda opens its own window
				// rather than the last one made.
				if (i > 0) Button("Button" + names[i], canvas, () => window.SetActive(true), names[i].ToUpper());
			}
			canvas.AddComponent<MainMenuWindowsManager>().windows = windows;
			StageLevels(canvas, windows[0], menu);
			StageUpgrades(windows[1]);
			StageAbilities(windows[2]);
			// The settings window holds only the quality label, which is given to SettingsUI on
			// the canvas.
			canvas.AddComponent<SettingsUI>().quality = Label("Quality", windows[3]);

			menu.windowDonate = StageWindow("Donate", canvas);
			Label("Text", menu.windowDonate, "Get more crystals in the store.");
			menu.windowExchange = StageWindow("Exchange", canvas);
			Label("Text", menu.windowExchange, "Exchange crystals for credits.");
			// The arguments match the button labels: 50 and 150 for the two packs, and 50 for +500
			// for the exchange.
			Button("ButtonPack50", menu.windowDonate, () => menu.Donate(50), "+50");
			Button("ButtonPack150", menu.windowDonate, () => menu.Donate(150), "+150");
			Button("ButtonPack500", menu.windowExchange, () => menu.Exchange(50, 500), "50 for +500");

			iOSMainMenuButtonsLogic ios = canvas.AddComponent<iOSMainMenuButtonsLogic>();
			// Neither iOS button gets a listener here; only their objects are handed to
			// iOSMainMenuButtonsLogic.
			ios.PromoCodesButton = Button("ButtonPromoCodes", canvas, null, "PROMO CODES").gameObject;
			ios.SubscribeButton = Button("ButtonSubscribe", canvas, null, "SUBSCRIBE").gameObject;

			MessageBox box = canvas.AddComponent<MessageBox>();
			box.panel = UI("MessageBox", canvas, typeof(Image));
			box.title = Label("Title", box.panel);
			box.message = Label("Message", box.panel);
			// The message box panel stays hidden until it is used, and OK hides it again.
			Button("ButtonOk", box.panel, () => box.panel.SetActive(false), "OK");
			box.panel.SetActive(false);

			GameObject loading = UI("Loading", canvas, typeof(Image));
			Label("Text", loading, "Loading...");
			// The loading screen is created active, and UILoading gets an enableTime of 2.
			loading.AddComponent<UILoading>().enableTime = 2;

			canvas.SetActive(true);
			// These two run after the canvas is switched on, so whatever they add comes after the
			// menu's components have woken.
			StageAchievements();
			StageEffects();
		}

		static GameObject StageWindow(string name, GameObject canvas)
		{
			GameObject window = UI(name, canvas, typeof(Image));
			// The close lambda captures this window. The window is returned hidden, to be shown by
			// a menu button or a chapter.
			Button("ButtonClose", window, () => window.SetActive(false), "CLOSE");
			window.SetActive(false);
			return window;
		}

		static Sprite StageSprite(string name)
		{
			// Only the name is set; no texture is attached.
			return new Sprite { name = name };
		}

		// The chapters stand in the main menu (the upgrade shop reads them too); pressing one opens its
		// missions. Chapter 1 holds every mission but the last, chapter 2 the last; hard mode is open
		// in both, insane only in chapter 1.
		static void StageLevels(GameObject canvas, GameObject window, MenuLogic menu)
		{
			SceneStage stage = canvas.AddComponent<SceneStage>();
			ChapterSelector selector = canvas.AddComponent<ChapterSelector>();
			selector.sceneStage = stage;
			List<SceneType> scenes = BE.TDDatabase.instance.Scenes;
			// split leaves the last scene to chapter 2. With three scenes split is 2, so chapter 1
			// gets scenes 0 and 1 and chapter 2 gets scene 2. With one scene split is 1 and
			// chapter 2's range is empty. An empty list makes GetRange(0, 1) throw, so at least
			// one scene must exist.
			int split = Mathf.Max(1, scenes.Count - 1);
			GameObject chapters = UI("Chapters", canvas);
			selector.chapters = new GameObject[2];
			for (int i = 0; i < 2; i++)
			{
				// This copy of i is needed because a for loop's variable is shared by every lambda
				// made in it and would read 2 after the loop.
				int index = i;
				GameObject chapter = Button("Chapter" + (i + 1), chapters, () => { selector.SelectChapter(index); window.SetActive(true); }, I2.Loc.ScriptLocalization.Get("CHAPTER_" + (i + 1))).gameObject;
				List<SceneType> missions = i == 0 ? scenes.GetRange(0, split) : scenes.GetRange(split, scenes.Count - split);
				// missions holds the chapter's scene names joined by commas, for example "a,b" for
				// two scenes. The mode flags are the strings "1" or "0".
				chapter.AddComponent<Properties>().properties = new[] {
					new Properties.Property { name = "missions", value = string.Join(",", missions.ConvertAll(x => x.scene)) },
					new Properties.Property { name = "chapter", value = (i + 1).ToString() },
					new Properties.Property { name = "hard", value = "1" },
					new Properties.Property { name = "insane", value = i == 0 ? "1" : "0" } };
				selector.chapters[i] = chapter;
			}
			// SceneStage gets the stars label, the scroll view with its content, an overlay, the
			// two mission sprites and the item prefab.
			stage.allStartCountText = Label("Stars", window);
			GameObject scroll = UI("Scroll", window);
			stage.scrollRect = scroll.AddComponent<ScrollRect>();
			stage.rtScrollContent = (RectTransform)UI("Content", scroll).transform;
			stage.panelOverlay = UI("Overlay", window, typeof(Image));
			stage.selectedSprite = StageSprite("MissionSelected");
			stage.nonSelectedSprite = StageSprite("Mission");
			stage.prefabSceneItem = StageSceneItem();

			GameObject mode = UI("Mode", window);
			string[] modes = { "NORMAL", "HARD", "INSANE" };
			menu.modeMarks = new GameObject[3];
			for (int i = 0; i < 3; i++)
				menu.modeMarks[i] = Label(modes[i].Substring(0, 1) + modes[i].Substring(1).ToLower(), mode, I2.Loc.ScriptLocalization.Get(modes[i])).gameObject;
			// PLAY loads whatever BESetting.ActiveSceneID holds at the moment it is pressed.
			Button("ButtonPlay", window, () => UILoading.instance.ShowAndLoad(BESetting.ActiveSceneID), "PLAY");
		}

		// The mission item prefab with the children SceneStage looks up.
		static GameObject StageSceneItem()
		{
			GameObject item = UI("SceneItem", null, typeof(Image), typeof(Button), typeof(UIAnimationAlpha), typeof(LayoutElement));
			LayoutElement layout = item.GetComponent<LayoutElement>();
			// Each item lays out at 200 by 300.
			layout.preferredWidth = 200;
			layout.preferredHeight = 300;
			Label("Title", item);
			GameObject background = UI("Background", item);
			UI("Image", background, typeof(Image));
			// NeedStartText and Star start hidden and the lock icon is fully transparent. Bottom
			// holds five stars named Star0 to Star4.
			Label("NeedStartText", background).gameObject.SetActive(false);
			UI("Star", background, typeof(Image)).SetActive(false);
			UI("IconLock", background, typeof(Image)).GetComponent<Image>().color = new Color(1, 1, 1, 0);
			GameObject bottom = UI("Bottom", item);
			for (int j = 0; j < 5; j++)
				UI("Star" + j, bottom, typeof(Image));
			// The built object goes through Engine.Prefab, and that result is what SceneStage
			// receives.
			return Engine.Prefab(item);
		}

		static void StageUpgrades(GameObject window)
		{
			UpgradeController up = window.AddComponent<UpgradeController>();
			// The tower element is a button with empty text and no listener, placed inside a
			// Towers holder.
			up.towerElement = Button("TowerElement", UI("Towers", window), null, "").gameObject;
			up.statIconses = new[] {
				new UpgradeController.StatIcons { stat = WeaponBuff.Stat.damage, icon = StageSprite("IconDamage") },
				new UpgradeController.StatIcons { stat = WeaponBuff.Stat.range, icon = StageSprite("IconRange") },
				new UpgradeController.StatIcons { stat = WeaponBuff.Stat.rateOfFire, icon = StageSprite("IconRateOfFire") } };
			up.ButtonSelectedSprite = StageSprite("ButtonSelected");
			up.ButtonNotSelectedSprite = StageSprite("Button");
			up.UpgradeSelectedSprite = StageSprite("UpgradeSelected");
			up.UpgradeNotSelectedSprite = StageSprite("Upgrade");
			// There are four unlock level sprites, Level0 to Level3.
			up.unlockLevelsSprites = new[] { StageSprite("Level0"), StageSprite("Level1"), StageSprite("Level2"), StageSprite("Level3") };
			up.selectedColor = Color.yellow;
			up.notSelectedColor = Color.white;
			up.learnedColor = Color.green;
			up.defaultUpgradeColor = Color.white;
			up.notLearnedUpgradeColor = Color.gray;

			// With a null controller, the header gets only Name and Icon and no button.
			up.selectedTowerElement = StageUpgradeElement("Selected", window, null, TowerUpgradeType.None);
			up.towerUpgradesPanel = UI("Tree", window);
			// Each of the six tree entries carries the upgrade type it selects.
			up.type1UpgradeElement = StageUpgradeElement("Type1", up.towerUpgradesPanel, up, TowerUpgradeType.Type1);
			up.overdriveUpgradeElement = StageUpgradeElement("Overdrive", up.towerUpgradesPanel, up, TowerUpgradeType.Overdrive);
			up.type2UpgradeElement = StageUpgradeElement("Type2", up.towerUpgradesPanel, up, TowerUpgradeType.Type2);
			up.type1DamageUpgradeElement = StageUpgradeElement("Type1Up", up.towerUpgradesPanel, up, TowerUpgradeType.Type1_Up1);
			up.overdriveDamageUpgradeElement = StageUpgradeElement("OverdriveUp", up.towerUpgradesPanel, up, TowerUpgradeType.Overdrive_Up1);
			up.type2DamageUpgradeElement = StageUpgradeElement("Type2Up", up.towerUpgradesPanel, up, TowerUpgradeType.Type2_Up1);

			up.upgradeInfoPanel = UI("Info", window);
			up.upgradeName = Label("Name", up.upgradeInfoPanel);
			up.upgradeDesc = Label("Desc", up.upgradeInfoPanel);
			up.priceGroup = UI("Price", up.upgradeInfoPanel);
			up.upgradePrice = Label("Text", up.priceGroup);
			// BUY has no listener here, and upgradeButton is the same button's object.
			up.UpgradeBuyButton = Button("ButtonBuy", window, null, "BUY");
			up.upgradeButton = up.UpgradeBuyButton.gameObject;
			up.towerUnlockByMissionPanel = UI("Locked", window);
			up.towerUnlockByMissionName = Label("Name", up.towerUnlockByMissionPanel);
			up.towerUnlockByMissionRequirement = Label("Requirement", up.towerUnlockByMissionPanel);
		}

		// An upgrade of the tree (or, with no controller, the selected tower's header).
		static GameObject StageUpgradeElement(string name, GameObject parent, UpgradeController up, TowerUpgradeType type)
		{
			GameObject go = UI(name, parent, typeof(Image));
			Label("Name", go);
			UI("Icon", go, typeof(Image));
			// Every element has Name and Icon; only tree entries continue past this check.
			if (up == null)
				return go;
			go.AddComponent<UIAnimationAlpha>();
			UI("CheckedIcon", go, typeof(Image));
			UI("Levels", go, typeof(Image)).SetActive(false);
			UI("LockIcon", go, typeof(Image));
			// The listener passes the type as an int, so SelectUpgradeType works on the enum's
			// numeric values.
			go.AddComponent<Button>().onClick.AddListener(() => up.SelectUpgradeType((int)type));
			return go;
		}

		static void StageAbilities(GameObject window)
		{
			AbilitysViewer viewer = window.AddComponent<AbilitysViewer>();
			List<AbilityDrawble> items = new List<AbilityDrawble>();
			// There is one shop entry per AbilityEnum value, named after it and labelled with the
			// localized Ability/<name>_NAME key.
			foreach (AbilityEnum ability in System.Enum.GetValues(typeof(AbilityEnum)))
			{
				GameObject go = UI(ability.ToString(), window, typeof(Image));
				Label("Name", go, I2.Loc.ScriptLocalization.Get("Ability/" + ability + "_NAME"));
				AbilityDrawble item = go.AddComponent<AbilityDrawble>();
				item.ability = ability;
				item.currentCountText = Label("Count", go);
				item.countFromBuyText = Label("Bundle", go);
				item.priceText = Label("Price", go);
				// The price grows by 10 per enum value from 50, so the value 0 costs 50 and the
				// value 2 costs 70.
				item.price = 50 + 10 * (int)ability;
				Button("ButtonBuy", go, item.Buy, "BUY");
				items.Add(item);
			}
			// The entries keep the order in which Enum.GetValues returns the values.
			viewer.abilityDrawbles = items.ToArray();
		}
	}
}
