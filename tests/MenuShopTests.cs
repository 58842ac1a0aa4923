/*
 * Runs the Stage menu from a profile written by Start and checks mission unlocks, the difficulty
 * choice, the upgrade and ability shops, the crystal windows and the first-launch quality test.
 * Start saves a SceneScore string of id:stars pairs before loading. Go and Text reach paths under
 * Canvas. Dispose clears MainMenuCheck.fromMenu after each test, since playing a mission from the
 * menu sets it.
 */
using System;
using System.Text;
using BE;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The main menu "Stage": mission select by chapter and difficulty, the tower upgrade and ability
// shops, the first-launch quality test. Missions: Mission1 (id 0, needs 0 stars) and Mission2 (id 1,
// needs 1) in chapter 1, Mission3 (id 2, needs 4) in chapter 2.
[Collection("engine")]
public class MenuShopTests : PlayerTest, IDisposable
{
	public void Dispose()
	{
		MainMenuCheck.fromMenu = false;
	}

	// Starts the menu with these stars earned on missions 0, 1, 2 (and the quality test done).
	static void Start(params int[] stars)
	{
		// Clears the profile first, so only the stars given here and the isFirstTime flag are
		// saved.
		PlayerPrefs.DeleteAll();
		string score = "";
		for (int i = 0; i < stars.Length; i++)
			score += i + ":" + stars[i] + ",";
		PlayerPrefs.SetString("SceneScore", score);
		PlayerPrefs.SetInt("isFirstTime", 1);
		PlayerPrefs.Save();
		Player.Host.Start("Stage");
	}

	static GameObject Go(string path) { return Engine.FindPath(path).gameObject; }
	static string Text(string path) { return Go(path).GetComponent<Text>().text; }
	static Button Mission(int id) { return Go("Canvas/Levels/Scroll/Content/Scene" + id).GetComponent<Button>(); }

	[Fact]
	public void PickChapterAndMissionThenPlayAndComeBackToTheList()
	{
		Start(2);
		Exec("click Canvas/Chapters/Chapter1");
		Assert.True(Go("Canvas/Levels").activeSelf);
		// 2 of chapter 1's ten stars.
		Assert.Equal("2/10", Text("Canvas/Levels/Stars"));
		// Starts with mission 1 selected, the first without stars, as Start() selecting 0 and
		// Start(1) selecting 1 also show.
		Assert.Equal(1, BESetting.ActiveSceneID);
		Exec("click Canvas/Levels/Scroll/Content/Scene0");
		Assert.Equal(0, BESetting.ActiveSceneID);
		Assert.Equal(Color.white, Go("Canvas/Levels/Scroll/Content/Scene0/Bottom/Star1").GetComponent<Image>().color);
		Assert.Equal(Color.black, Go("Canvas/Levels/Scroll/Content/Scene0/Bottom/Star2").GetComponent<Image>().color);
		Exec("click Canvas/Levels/ButtonPlay");
		Exec("wait 0.1");
		Assert.Equal("Mission1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(MainMenuCheck.fromMenu);

		// Asking for levels before Stage loads opens the Levels window, and the request is
		// cleared.
		MainMenuWindowsManager.NeedWindowOpen = "levels";
		UnityEngine.SceneManagement.SceneManager.LoadScene("Stage");
		Exec("wait 0.1");
		Assert.True(Go("Canvas/Levels").activeSelf);
		Assert.Null(MainMenuWindowsManager.NeedWindowOpen);
	}

	[Fact]
	public void MissionUnlocksWhenThePreviousHasAStarAndTheStarsReachItsNeed()
	{
		Start();
		Assert.True(Mission(0).interactable);
		// With no stars mission 1 is locked and its bottom bar hidden.
		Assert.False(Mission(1).interactable);
		Assert.False(Go("Canvas/Levels/Scroll/Content/Scene1/Bottom").activeSelf);
		Assert.Equal(0, BESetting.ActiveSceneID);

		Start(1);
		Assert.True(Mission(1).interactable);
		Assert.Equal(1, BESetting.ActiveSceneID);
		Exec("click Canvas/Chapters/Chapter2");
		// One star in total is short of mission 2's need of 4, which NeedStartText shows.
		Assert.False(Mission(2).interactable);
		Assert.True(Go("Canvas/Levels/Scroll/Content/Scene2/Background/NeedStartText").activeSelf);
		Assert.Equal("4", Text("Canvas/Levels/Scroll/Content/Scene2/Background/NeedStartText"));

		Start(3, 1);
		Exec("click Canvas/Chapters/Chapter2");
		// 3 + 1 = 4 stars meet the need, and mission 1 has a star.
		Assert.True(Mission(2).interactable);
		// Chapter 2 has 5 stars to earn and none earned yet.
		Assert.Equal("0/5", Text("Canvas/Levels/Stars"));
	}

	// Hard needs more than 2 stars, insane more than 3; chapter 1 opens both, chapter 2 only hard.
	[Theory]
	[InlineData(2, 0)]
	[InlineData(3, 1)]
	[InlineData(4, 2)]
	public void DifficultyFollowsTheMissionStarsAndTheChapterUnlocks(int stars, int mode)
	{
		// Missions 0 and 2 get the same stars and mission 1 gets none.
		Start(stars, 0, stars);
		Exec("click Canvas/Chapters/Chapter1");
		Exec("click Canvas/Levels/Scroll/Content/Scene0");
		Assert.Equal(mode, PlayerInfo.Instance.Mode);
		Assert.True(Go("Canvas/Levels/Mode").transform.GetChild(mode).gameObject.activeSelf);
		Exec("click Canvas/Chapters/Chapter2");
		// Chapter 2 allows at most hard, so an insane pick falls back to 1.
		Assert.Equal(Math.Min(mode, 1), PlayerInfo.Instance.Mode);
	}

	[Fact]
	public void BuyTowerUpgradesWithCreditsAndGetSentToTheDonateWindowWhenShort()
	{
		Start();
		PlayerInfo.Instance.Credits = 200;
		Exec("click Canvas/ButtonUpgrades");
		Exec("click Canvas/Upgrades/Tree/Type1Up");
		// Type1Up can't be bought before Type1.
		Assert.False(Go("Canvas/Upgrades/ButtonBuy").GetComponent<Button>().interactable);
		Exec("click Canvas/Upgrades/Tree/Type1");
		Assert.Equal("100", Text("Canvas/Upgrades/Info/Price/Text"));
		Exec("click Canvas/Upgrades/ButtonBuy");
		// 200 - 100 = 100.
		Assert.Equal(100, PlayerInfo.Instance.Credits);
		Assert.True(PlayerInfo.Instance.HaveTowerUpgradeType(TowerID.Rocket, TowerUpgradeType.Type1));
		Assert.False(Go("Canvas/Upgrades/Info/Price").activeSelf);
		Assert.False(Go("Canvas/Upgrades/Tree/Type1Up/LockIcon").activeSelf);

		Exec("click Canvas/Upgrades/Tree/Type1Up");
		Exec("click Canvas/Upgrades/ButtonBuy");
		// Type1Up's first level costs 80 (100 - 80 = 20); afterwards its sprite is Level1 and the
		// next level costs 160.
		Assert.Equal(20, PlayerInfo.Instance.Credits);
		Assert.Equal("Level1", Go("Canvas/Upgrades/Tree/Type1Up/Levels").GetComponent<Image>().sprite.name);
		Assert.Equal("160", Text("Canvas/Upgrades/Info/Price/Text"));

		Exec("click Canvas/Upgrades/Tree/Overdrive");
		Exec("click Canvas/Upgrades/ButtonBuy");
		// Overdrive costs more than the 20 left, so nothing is bought, and with no crystals Donate
		// opens instead of Exchange.
		Assert.Equal(20, PlayerInfo.Instance.Credits);
		Assert.False(PlayerInfo.Instance.HaveTowerUpgradeType(TowerID.Rocket, TowerUpgradeType.Overdrive));
		Assert.True(Go("Canvas/Donate").activeSelf);
		Assert.False(Go("Canvas/Exchange").activeSelf);
		Assert.Contains("unpaid", Exec("click Canvas/Donate/ButtonPack50"));
		Assert.Equal(0, PlayerInfo.Instance.Hard);
	}

	[Fact]
	public void ShortOfCreditsWithMoreThan50CrystalsOpensTheExchangeThatTradesCrystalsForCredits()
	{
		Start();
		PlayerInfo.Instance.Hard = 51;
		Exec("click Canvas/ButtonUpgrades");
		Exec("click Canvas/Upgrades/Tree/Type1");
		Exec("click Canvas/Upgrades/ButtonBuy");
		Assert.True(Go("Canvas/Exchange").activeSelf);
		Assert.False(Go("Canvas/Donate").activeSelf);
		Exec("click Canvas/Exchange/ButtonPack500");
		// 51 crystals is over 50, so Exchange opens; the 500 pack trades 50 crystals for 500
		// credits, and a second try with 1 crystal changes nothing.
		Assert.Equal(1, PlayerInfo.Instance.Hard);
		Assert.Equal(500, PlayerInfo.Instance.Credits);
		Exec("click Canvas/Exchange/ButtonPack500");
		Assert.Equal(1, PlayerInfo.Instance.Hard);
		Assert.Equal(500, PlayerInfo.Instance.Credits);
	}

	[Fact]
	public void LockedTowerAndUpgradeNameTheMissionAndChapterThatUnlockThem()
	{
		Start();
		TowerType laser = TDDatabase.instance.Towers.Find(x => x.id == TowerID.Laser);
		Exec("click Canvas/ButtonUpgrades");
		Exec("click Canvas/Upgrades/Tree/Type2");
		Assert.Equal("Unlocked in The Crossing, Chapter 1", Text("Canvas/Upgrades/Info/Desc"));
		Assert.False(Go("Canvas/Upgrades/ButtonBuy").GetComponent<Button>().interactable);
		// The first child of Towers is skipped, so the tower at index i in TDDatabase is child i +
		// 1.
		GameObject element = Go("Canvas/Upgrades/Towers").transform.GetChild(1 + TDDatabase.instance.Towers.IndexOf(laser)).gameObject;
		Engine.Click(element);
		Assert.True(Go("Canvas/Upgrades/Locked").activeSelf);
		Assert.False(Go("Canvas/Upgrades/Tree").activeSelf);
		Assert.Equal("Unlocked in Last Stand, Chapter 2", Text("Canvas/Upgrades/Locked/Requirement"));

		// The laser stays locked at 2 cleared scenes and opens at 3.
		BESetting.SceneClearCount = 2;
		Engine.Click(element);
		Assert.True(Go("Canvas/Upgrades/Locked").activeSelf);
		BESetting.SceneClearCount = 3;
		Engine.Click(element);
		Assert.False(Go("Canvas/Upgrades/Locked").activeSelf);
	}

	[Fact]
	public void BuyAbilityBundleWithCreditsAndGetSentToTheDonateWindowWhenShort()
	{
		Start();
		PlayerInfo.Instance.Credits = 60;
		Exec("click Canvas/ButtonAbilities");
		Assert.Equal("3", Text("Canvas/Abilities/Airstrike/Count"));
		Assert.Equal("x3", Text("Canvas/Abilities/Airstrike/Bundle"));
		Assert.Equal("50", Text("Canvas/Abilities/Airstrike/Price"));
		Exec("click Canvas/Abilities/Airstrike/ButtonBuy");
		Assert.Equal("6", Text("Canvas/Abilities/Airstrike/Count"));
		// Airstrike bundles of 3 cost 50: 60 - 50 = 10 and the count goes from 3 to 6.
		Assert.Equal(10, PlayerInfo.Instance.Credits);
		Exec("click Canvas/Abilities/Airstrike/ButtonBuy");
		// With 10 credits the second buy adds nothing and opens Donate.
		Assert.Equal(6, PlayerInfo.Instance.GetAbilityCount(AbilityEnum.Airstrike));
		Assert.True(Go("Canvas/Donate").activeSelf);
	}

	[Fact]
	public void APaidDonatePackAddsItsCrystals()
	{
		Start();
		Exec("click Canvas/ButtonAbilities", "click Canvas/Abilities/Airstrike/ButtonBuy");
		// TestPaid lets the pack's purchase succeed; it is reset in finally even if the assert
		// fails.
		Billing.TestPaid = true;
		try
		{
			Assert.Contains("crystals_150: paid", Exec("click Canvas/Donate/ButtonPack150"));
		}
		finally
		{
			Billing.TestPaid = false;
		}
		Assert.Equal(150, PlayerInfo.Instance.Hard);
	}

	[Fact]
	public void FirstLaunchSetsTheQualityOnceAndTellsThePlayer()
	{
		Player.Host.Start("Stage");
		// On first launch the quality test logs level 1 within 7 seconds, shows Fast in the
		// message and in the settings, and hides Loading.
		Assert.Contains("SetQualityLevel = 1", Exec("wait 7"));
		Assert.Equal(1, PlayerInfo.Instance.Quality);
		Assert.Equal("Graphics quality set to Fast", Text("Canvas/MessageBox/Message"));
		Assert.Equal("Fast", Text("Canvas/Settings/Quality"));
		Assert.False(Go("Canvas/Loading").activeSelf);
		Exec("click Canvas/MessageBox/ButtonOk");
		Assert.False(Go("Canvas/MessageBox").activeSelf);

		// A second start with the same profile logs no quality change and shows no message.
		Player.Host.Start("Stage");
		Assert.DoesNotContain("SetQualityLevel", Exec("wait 6"));
		Assert.False(Go("Canvas/MessageBox").activeSelf);
	}

	// The menu's start log, on the given platform.
	static string StartOn(RuntimePlatform platform)
	{
		StringBuilder log = new StringBuilder();
		// Collects the log during Start and sets the platform; finally restores the log and puts
		// the platform back to LinuxPlayer, even if Start throws.
		Action<string> console = Engine.Log;
		Engine.Log = s => log.Append(s).Append('\n');
		Application.platform = platform;
		try
		{
			Player.Host.Start("Stage");
		}
		finally
		{
			Engine.Log = console;
			Application.platform = RuntimePlatform.LinuxPlayer;
		}
		return log.ToString();
	}

	[Fact]
	public void PromoAndSubscribeButtonsStayOnApplePlatformsPastTheirDateAndElsewhere()
	{
		// On Linux the date check isn't logged; on iPhone IOS is true, the date compares as past
		// (-1), and both buttons show.
		Assert.DoesNotContain("dateWhenEnabled", StartOn(RuntimePlatform.LinuxPlayer));
		string log = StartOn(RuntimePlatform.IPhonePlayer);
		Assert.Contains("IOS is True", log);
		Assert.Contains("dateWhenEnabled.CompareTo(DateTime.Today) is -1", log);
		Assert.True(Go("Canvas/ButtonPromoCodes").activeSelf);
		Assert.True(Go("Canvas/ButtonSubscribe").activeSelf);
	}
}
