/*
 * Drives the build popup on Mission1's platforms through text commands and checks the towers,
 * platforms, dams and gold that result. Helpers turn a platform's world position into a screen
 * tap, click buttons under the popup's Band by path, and read its labels. Each test taps a
 * platform, inspects or applies a button, then asserts on the platform's Turret and on
 * SceneGame.Gold.Target(). Start comes first in each test: it loads the mission and sets
 * MainMenuCheck.fromMenu and the gold that the later price checks subtract from.
 */
using BE;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("engine")]
public class BuildTests : PlayerTest
{
	/// <summary>
	/// Every button and label path below is relative to this popup root, and the trailing slash
	/// lets callers append a child name directly.
	/// </summary>
	const string Band = "Canvas/UICirclePopup/Band/";

	static void Start(int gold = 100, bool fromMenu = false)
	{
		Player.Host.Start("Mission1");
		MainMenuCheck.fromMenu = fromMenu;
		// Gold is set after the mission loads, so each test's arithmetic starts from this value,
		// e.g. 200 - 150 = 50 is the rocket's build price.
		SceneGame.Gold.ChangeTo(gold);
	}

	static string Screen(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		// Truncates to whole pixels and joins x and y with a space, the form the tap and drag
		// commands take, e.g. (412.7, 300.2) gives "412 300".
		return (int)p.x + " " + (int)p.y;
	}

	static Platform Platform(string name)
	{
		return Engine.FindPath("Platforms/" + name).GetComponent<Platform>();
	}

	static void Tap(string platform)
	{
		Exec("tap " + Screen(Platform(platform).transform.position));
		Exec("wait 0.2");
	}

	static void Close()
	{
		Exec("click Canvas/UICirclePopup/ButtonBand");
		Exec("wait 0.5");
	}

	// The first click selects the button and shows its info, the second applies it.
	static void Apply(string button)
	{
		Exec("click " + Band + button);
		Exec("click " + Band + button);
		Exec("wait 0.5");
	}

	static bool Has(string button)
	{
		Transform t = Engine.FindPath(Band + button);
		// A missing path and an inactive button both count as absent; activeSelf ignores whether
		// the parents are active.
		return t != null && t.gameObject.activeSelf;
	}

	static Text Text(string path)
	{
		return Engine.FindPath(Band + path).GetComponent<Text>();
	}

	static void DragDams(Vector3 to)
	{
		// The drag starts at the dam handle's own position, used directly as screen coordinates,
		// and ends at the world point projected by Screen.
		Vector3 from = Engine.FindPath(Band + "damDrag240").position;
		Exec("drag " + (int)from.x + " " + (int)from.y + " " + Screen(to));
		Exec("wait 0.1");
	}

	[Fact]
	public void BuildUpgradeAndSellATower()
	{
		Start(200);
		Tap("Platform2");
		// One click only selects: the info panel shows the Rocket tower's title and range 8, and
		// nothing is built until the second click.
		Exec("click " + Band + "towerBuild0");
		Assert.Equal("Rocket tower", Text("BuildInfo/Header/Title").text);
		Assert.Equal("8", Text("BuildInfo/StatsTable/RadVal").text);
		Exec("click " + Band + "towerBuild0");
		Exec("wait 0.5");
		BETurret tower = Platform("Platform2").Turret;
		Assert.Equal((int)TowerID.Rocket, tower.Type);
		Assert.False(tower.PreviewMode);
		Assert.Equal(150, SceneGame.Gold.Target());

		Tap("Platform2");
		Assert.Same(tower.gameObject, SceneGame.goTowerSelected);
		Assert.Equal("70", Text("towerUpgrade-60/Price").text);
		Apply("towerUpgrade-60");
		// Read from the platform again rather than reusing the reference taken before the upgrade.
		tower = Platform("Platform2").Turret;
		Assert.Equal((int)TowerUpgradeType.Type1, tower.Level);
		// 150 - 70 = 80, the upgrade price shown on the button.
		Assert.Equal(80, SceneGame.Gold.Target());

		Tap("Platform2");
		Assert.Equal("+60", Text("towerDestroy-60/Price").text);
		Apply("towerDestroy-60");
		Assert.Null(Platform("Platform2").Turret);
		// Selling refunds 60, matching the +60 label: 80 + 60 = 140.
		Assert.Equal(140, SceneGame.Gold.Target());
	}

	[Fact]
	public void LocksFollowTheMissionOrderOrFromTheMenuThePlayersUnlocks()
	{
		Start();
		Tap("Platform2");
		Assert.True(Has("towerBuild0"));
		// locked288 is shown, but applying it builds nothing and takes no gold.
		Apply("locked288");
		Assert.Null(Platform("Platform2").Turret);
		Assert.Equal(100, SceneGame.Gold.Target());
		Close();
		Tap("Platform4");
		Assert.True(Has("towerUpgrade-60"));
		Assert.True(Has("locked0"));
		Close();

		// From the menu the locks follow the player's learned upgrades and SceneClearCount instead
		// of the mission order: the Type1 upgrade stays locked until learned, and the 288 tower
		// until three scenes are cleared.
		MainMenuCheck.fromMenu = true;
		Tap("Platform4");
		Assert.True(Has("locked-60"));
		Close();
		PlayerInfo.Instance.SetTowerUpgradeTypeLearned(TowerID.Rocket, TowerUpgradeType.Type1);
		Tap("Platform4");
		Assert.True(Has("towerUpgrade-60"));
		Assert.True(Has("locked0"));
		Close();
		Tap("Platform2");
		Assert.True(Has("locked288"));
		Close();
		BESetting.SceneClearCount = 3;
		Tap("Platform2");
		Assert.True(Has("towerBuild288"));
	}

	[Fact]
	public void TooLittleGoldGreysThePriceAndBlocksTheSecondClick()
	{
		Start(50);
		Tap("Platform2");
		Apply("towerBuild72");
		// With 50 gold the tower priced 72 gets a red price and the second click builds nothing,
		// while towerBuild0, priced 50, still builds and leaves 0.
		Assert.Equal(Color.red, Text("towerBuild72/Price").color);
		Assert.Null(Platform("Platform2").Turret);
		Assert.Equal(50, SceneGame.Gold.Target());
		Apply("towerBuild0");
		Assert.NotNull(Platform("Platform2").Turret);
		Assert.Equal(0, SceneGame.Gold.Target());
	}

	[Fact]
	public void PrebuiltTowersCantBeSoldNorPrebuiltPlatformsRemoved()
	{
		Start();
		Tap("Platform4");
		Assert.False(Has("towerDestroy-60"));
		Close();
		Tap("Platform5");
		Assert.False(Has("platformDestroy-60"));
		Close();
		Tap("Platform1");
		Apply("platformDestroy-60");
		Assert.Null(GameObject.Find("Platform1"));
	}

	[Fact]
	public void InactivePlatformIsPaidByItsConfirmOrWithTheTower()
	{
		Start();
		Tap("Platform3");
		Assert.Equal("30", Text("platformBuild60/Price").text);
		// Platform3 is inactive, so the tower's 80 includes the platform's 30; once the platform
		// is paid the same tower shows 50.
		Assert.Equal("80", Text("towerBuild0/Price").text);
		Apply("platformBuild60");
		Assert.True(Platform("Platform3").IsActive);
		// 100 - 30 = 70.
		Assert.Equal(70, SceneGame.Gold.Target());
		Tap("Platform3");
		Assert.False(Has("platformBuild60"));
		Assert.Equal("50", Text("towerBuild0/Price").text);
	}

	[Fact]
	public void DamsAreDraggedThenPaidAndMayNotBlock()
	{
		Start();
		Tap("Platform1");
		// Dragged dams are priced before any gold is taken: 15 here, paid by the confirm (100 - 15
		// = 85), after which the pending price is back to 0.
		DragDams(new Vector3(-10, 0, -1));
		Assert.Equal(15, Platform("Platform1").GetBuildPrice());
		Assert.Equal("15", Text("damBuild60/Price").text);
		Apply("damBuild60");
		Assert.Equal(85, SceneGame.Gold.Target());
		Assert.Equal(0, Platform("Platform1").GetBuildPrice());

		int built = Platform("Platform1").transform.childCount;
		Tap("Platform1");
		// Dams dragged onto Platform2 block: applying then shows the localized blocked message in
		// red and builds no tower, and closing discards the dragged dams, so the child count and
		// the gold are unchanged.
		DragDams(Platform("Platform2").transform.position);
		Apply("towerBuild0");
		Assert.Equal(PlayerText("PLATFORM_BUILD_RESTRICTION_Blocked"), Text("BuildInfo/Info").text);
		Assert.Equal(Color.red, Text("BuildInfo/Info").color);
		Assert.Null(Platform("Platform1").Turret);
		Close();
		Assert.Equal(built, Platform("Platform1").transform.childCount);
		Assert.Equal(85, SceneGame.Gold.Target());
	}

	static string PlayerText(string term)
	{
		// Looks the term up in the I2 Localization table, so the expected text matches whatever
		// the current language gives.
		return I2.Loc.ScriptLocalization.Get(term);
	}
}
