/*
 * Plays missions through the engine's command player and checks the battle rules. Wave indicators
 * start waves and pay an early gold bonus, kills pay gold, and enemies reaching the path end cost
 * lives. Victory or defeat opens the result dialog and saves stars and credits to PlayerPrefs.
 * Start loads a mission twice so that the chosen mode takes effect, and Defend kills every enemy
 * each second in place of towers.
 */
using BE;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("engine")]
public class MissionTests : PlayerTest
{
	/// <summary>
	/// The first click on this indicator selects the wave and shows its info; a second click on the
	/// selected indicator starts it.
	/// </summary>
	const string Indicator0 = "click Canvas/PanelInGame/Indicators/Indicator0";

	// The first start loads this test's fresh PlayerPrefs; the mode is saved there for the second.
	// The battle's statics are as after a game start.
	static void Start(string mission, int mode = 0)
	{
		Player.Host.Start(mission);
		PlayerInfo.Instance.Mode = mode;
		PlayerInfo.Instance.SessionFails = 0;
		// Cleared so that the second load runs the same setup as a game started from the menu,
		// with the hard mode and the fail count just set.
		SceneGame.InGame = false;
		Player.Host.Start(mission);
	}

	static BEEnemy[] Enemies()
	{
		return GameObject.Find("Spawn").GetComponentsInChildren<BEEnemy>();
	}

	static string Text(string path)
	{
		return Engine.FindPath(path).GetComponent<Text>().text;
	}

	// Kills every enemy on the map each second, as towers would.
	static void Defend(int seconds)
	{
		for (int i = 0; i < seconds; i++)
		{
			// Waiting first lets the spawner place the second's enemies before they are killed, so
			// none reach the path end.
			Exec("wait 1");
			foreach (BEEnemy enemy in Enemies())
				enemy.GetComponent<BEHealth>().OnDamage(10000, Vector3.zero, DamageType.Normal);
		}
	}

	[Fact]
	public void IndicatorShowsTheWaveThenStartsItWithTheEarlyBonus()
	{
		Start("Mission1");
		Transform indicator = Engine.FindPath("Canvas/PanelInGame/Indicators/Indicator0");
		Vector3 start = Camera.main.WorldToScreenPoint(GameObject.Find("Paths/PathRoad/Point0001").transform.position);
		// The indicator sits at the screen position of the road's first point, compared to one
		// decimal.
		Assert.Equal(start.x, indicator.position.x, 1);
		// Unselecting with nothing selected starts no wave.
		SceneGame.instance.WaveIndicatorClicked(-1);
		Assert.Equal(0, BESpawn.instance.GetWaveID());
		Exec(Indicator0);
		Assert.Equal("Jeep x2", Text("Canvas/PanelInGame/WaveInfo/Name"));
		// Starting at once adds 16 gold to the 100 the mission begins with.
		Exec(Indicator0);
		Assert.Equal(1, BESpawn.instance.GetWaveID());
		Assert.Equal(100 + 16, SceneGame.Gold.Target());
		Exec("wait 2");
		Assert.Equal(2, Enemies().Length);
		// One health bar is added to the in-game panel for each live enemy.
		Assert.Equal(2, Engine.FindPath("Canvas/PanelInGame/HealthBars").childCount);
		Assert.Equal("Wave 1/3", Text("Canvas/PanelOverlay/LabelWave/Text"));
	}

	[Fact]
	public void KilledEnemyPaysItsRewardAndOneReachingTheEndCostsALife()
	{
		Start("Mission1");
		Exec(Indicator0);
		Exec(Indicator0);
		Exec("wait 2");
		BEHealth jeep = Enemies()[0].GetComponent<BEHealth>();
		// 60 damage is enough to kill a jeep, which is deactivated and pays 5 gold on top of the
		// 116.
		jeep.OnDamage(60, Vector3.zero, DamageType.Normal);
		Assert.Equal(116 + 5, SceneGame.Gold.Target());
		Assert.False(jeep.gameObject.activeSelf);
		// The second jeep, left alone, reaches the path end in this time and takes one life.
		Exec("wait 16");
		Assert.Equal(9, SceneGame.Life.Target());
		Assert.Empty(Enemies());
	}

	[Fact]
	public void LastWaveClearedGivesVictoryWithStarsAndCreditsSaved()
	{
		Start("Mission1");
		Exec(Indicator0);
		Exec(Indicator0);
		Defend(70);
		Assert.Equal("VICTORY", Text("Canvas/UIResult/Dialog/Title"));
		// 3 stars (no life lost): 10 / 2 × 3 × 4 = 60, and 2 waves passed × 5.
		Assert.Equal("70", Text("Canvas/UIResult/Dialog/Earned"));
		Assert.Equal(3, PlayerInfo.Instance.NewStarsAdded);
		int credits = PlayerInfo.Instance.Credits;
		Assert.True(credits >= 70);
		// Reloading reads the saved prefs back: the stars, the clear count and the credits all
		// stay as the victory left them, so the reward is not paid twice.
		Player.Host.Start("Mission1");
		Assert.Equal(3, BESetting.SceneScore[0]);
		Assert.Equal(1, BESetting.SceneClearCount);
		Assert.Equal(credits, PlayerInfo.Instance.Credits);
	}

	[Fact]
	public void AVictoryOffersItsScreenshotToShareAndClosingReturnsToTheResult()
	{
		Start("Mission1");
		Exec(Indicator0);
		Exec(Indicator0);
		Defend(70);
		Exec("click Canvas/UIResult/Dialog/ButtonShare");
		Assert.True(Engine.FindPath("Canvas/Sharing").gameObject.activeSelf);
		// The captured screenshot is full screen width, and the share panel shows the same sprite
		// as the result dialog.
		Assert.Equal(Screen.width, ShareScreenshoot.Instance.ScreenShoot.width);
		Assert.Same(Engine.FindPath("Canvas/UIResult/Dialog/ShareImage").GetComponent<Image>().sprite, SharingUI.Instance.image.sprite);
		Assert.NotNull(SharingUI.Instance.image.sprite);
		Exec("click Canvas/Sharing/ButtonClose");
		Assert.True(Engine.FindPath("Canvas/UIResult").gameObject.activeSelf);
	}

	[Fact]
	public void LivesAtZeroGiveDefeatWithCreditsForTheWavesPassed()
	{
		// Four clicks select and start two waves at once, so enough enemies arrive to use up the
		// lives within 19 seconds.
		Start("Mission2");
		Exec(Indicator0);
		Exec(Indicator0);
		Exec(Indicator0);
		Exec(Indicator0);
		Exec("wait 19");
		Assert.Equal("DEFEAT", Text("Canvas/UIResult/Dialog/Title"));
		Assert.False(Engine.FindPath("Canvas/UIResult/Dialog/ButtonShare").gameObject.activeSelf);
		Assert.Equal(0, SceneGame.Life.Target());
		Assert.Equal(2, BESpawn.instance.GetWaveID());
		// Wave ID 2 counts one wave passed, so the defeat pays 1 × LooseWaveCost credits.
		Assert.Equal((2 - 1) * BESetting.LooseWaveCost, PlayerInfo.Instance.Credits);
		// The result dialog pauses the game by stopping time.
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void WavesStartByThemselvesOnceInGameAndTheBonusShrinksWithTheTimeSpent()
	{
		Start("Mission1");
		// Before the wave info is dismissed the mission is not in game, so no wave starts however
		// long it waits.
		Exec("wait 40");
		Assert.Equal(0, BESpawn.instance.GetWaveID());
		Exec("click Canvas/PanelInGame/WaveInfo/ButtonGotIt");
		Exec("wait 15");
		Exec(Indicator0);
		Exec(Indicator0);
		// After 15 seconds in game the early bonus has dropped from 16 to 8.
		Assert.Equal(100 + 8, SceneGame.Gold.Target());
		Exec("wait 20");
		Assert.Equal(2, BESpawn.instance.GetWaveID());
		// The second wave started by itself, and doing so paid no bonus.
		Assert.Equal(100 + 8, SceneGame.Gold.Target());
	}

	[Fact]
	public void HardModeScalesHitPointsAndGivesThreeLivesAndFourStars()
	{
		// Mode 1 is hard mode, saved to prefs by Start before the second load.
		Start("Mission2", 1);
		Assert.Equal(3, SceneGame.Life.Target());
		Exec(Indicator0);
		Exec(Indicator0);
		Exec("wait 1");
		Assert.Equal(200 * 1.2f * 1.5f, Enemies()[0].GetComponent<BEHealth>().health, 1);
		Defend(70);
		Assert.Equal(4, BESetting.SceneScore[1]);
	}

	[Fact]
	public void EnemiesTransferToAnotherPathOrLoopOnTheirs()
	{
		Start("Mission1");
		// A jeep taken straight from the pool and set on the side path is carried over onto the
		// road after 8 seconds, marked to despawn, and past x = 20.
		BEEnemy jeep = BEObjectPool.Spawn(TDDatabase.GetEnemyDef(0).prefab).GetComponent<BEEnemy>();
		jeep.Init(GameObject.Find("Paths/PathSide").GetComponent<BEPath>(), 0, 0);
		Exec("wait 8");
		BEPathFollower follower = jeep.GetComponent<BEPathFollower>();
		Assert.Equal("PathRoad", follower.Path.name);
		Assert.True(follower.DespawnMoveFlag);
		Assert.True(jeep.transform.position.x > 20);

		Start("Mission2");
		BEEnemy submarine = BEObjectPool.Spawn(TDDatabase.GetEnemyDef(3).prefab).GetComponent<BEEnemy>();
		// On the looping path the submarine is never marked to despawn and stays within x of ±12
		// after 40 seconds.
		submarine.Init(GameObject.Find("Paths/PathLoop").GetComponent<BEPath>(), 1, 0);
		follower = submarine.GetComponent<BEPathFollower>();
		Exec("wait 1");
		Assert.Equal(4, follower.getDistanceDelta().magnitude, 1);
		Exec("wait 39");
		Assert.False(follower.DespawnMoveFlag);
		Assert.InRange(submarine.transform.position.x, -12, 12);

		// The legs it walks, the first and the closing one, lie on the road that the path builds: each
		// pair of the mesh's edge vertices is centred on the curve.
		BEPath loop = follower.Path;
		// Building the path fills its MeshFilter with two edge vertices per sample.
		loop.Build();
		Vector3[] edges = loop.GetComponent<MeshFilter>().sharedMesh.vertices;
		foreach (int leg in new[] { 1, 0 })
		{
			// Leg 0 closes the loop from the last point, so its samples start at segment
			// GetPointCount() − 1; leg 1 starts at segment 0. Sample j of the leg is vertex pair
			// 2(first + j) and 2(first + j) + 1, checked against GetSubPath point j − 1.
			int first = (leg == 0 ? loop.GetPointCount() - 1 : leg - 1) * loop.Sample;
			for (int j = 1; j < loop.Sample; j++)
				Assert.True(Vector3.Distance((edges[2 * (first + j)] + edges[2 * (first + j) + 1]) / 2, loop.GetSubPath(leg)[j - 1]) < 0.01f);
		}
		// A unit steered straight to a point at its braking range (start speed 2 × 4, braking 2 s: 8) stops and is told so.
		bool arrived = false;
		submarine.transform.position = Vector3.zero;
		// The callback sets arrived once the follower stops at the target.
		follower.MoveTo(new Vector3(8, 0, 0), () => arrived = true);
		Exec("wait 3");
		Assert.True(arrived);
	}
}
