/*
 * Checks the support call, booty and spawning enemies through the command player. A support unit
 * bought in PlayerInfo lands at the map centre, flies to a held origin, and kills jeeps with
 * rockets; the panel hint shows once and only one call is taken per mission. Booty tapped in game
 * is banked after a victory and never drops on a cleared mission. Carriers and paradroppers launch
 * helicopters and jeeps, also after being reused from the object pool.
 */
using System.Linq;
using BE;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("engine")]
public class SupportTests : PlayerTest
{
	const string Indicator0 = "click Canvas/PanelInGame/Indicators/Indicator0";
	const string SupportButton = "click Canvas/PanelInGame/Support/Button";

	/// <summary>
	/// The prefix keeps only enemies whose object name starts with it, such as the mob-spawned
	/// units.
	/// </summary>
	static BEEnemy[] Enemies(string prefix = "")
	{
		return GameObject.Find("Spawn").GetComponentsInChildren<BEEnemy>().Where(e => e.name.StartsWith(prefix)).ToArray();
	}

	static void Kill(BEEnemy enemy)
	{
		enemy.GetComponent<BEHealth>().OnDamage(10000, Vector3.zero, DamageType.Normal);
	}

	static bool Active(string path)
	{
		// activeInHierarchy is used so a child counts as hidden whenever its panel is.
		return Engine.FindPath(path).gameObject.activeInHierarchy;
	}

	[Fact]
	public void CalledSupportLandsOnTheMapCentreAndKillsAnEnemySpendingOneSupport()
	{
		// Set before loading so the support panel is shown with a count of 2.
		PlayerInfo.Instance.Support = 2;
		Player.Host.Start("Mission1");
		Assert.Equal("2", Engine.FindPath("Canvas/PanelInGame/Support/Button/Count").GetComponent<Text>().text);
		// Calling spends one support and hides the panel for the rest of the mission.
		Exec(SupportButton);
		Assert.Equal(1, PlayerInfo.Instance.Support);
		Assert.False(Active("Canvas/PanelInGame/Support"));
		Exec("wait 4.5");
		Transform unit = GameObject.Find("SupportUnit(Clone)").transform;
		Assert.Equal(10, unit.position.y, 2);
		Assert.Equal(0, unit.position.x, 2);
		Assert.True(unit.GetComponent<AudioSource>().isPlaying);
		// Held to an origin, with no enemy in reach it flies there.
		BEUnit helicopter = unit.GetComponent<BEUnit>();
		// The unit is parented to the map border before its origin is set, and the origin is held
		// so the unit flies there while no enemy is in reach.
		helicopter.trParent = GameObject.Find("MapBorder").transform;
		helicopter.SetOrigin(true, new Vector3(5, 10, 0), 20);
		Exec("wait 2");
		Assert.Equal(5, unit.position.x, 1);
		// Releasing the origin lets the unit go after enemies again.
		helicopter.SetOrigin(false, Vector3.zero, 0);
		Exec(Indicator0);
		Exec(Indicator0);
		// The first jeep dies on its road far from the prebuilt tower, to the unit's rockets.
		Exec("wait 2");
		// 116 is the starting gold with the early bonus, plus 5 for the jeep the rockets killed;
		// the unit has moved off to the left after it.
		Assert.Equal(116 + 5, SceneGame.Gold.Target());
		Assert.True(unit.position.x < -2);
	}

	[Fact]
	public void TappedBootyIsBankedAfterTheMission()
	{
		Player.Host.Start("Mission1");
		// Raised so that this kill drops booty.
		BootyManager.Instance.dropChanceCount = 100;
		for (int i = 0; i < 6; i++)
			Exec(Indicator0);
		Exec("wait 1");
		Kill(Enemies()[0]);
		// The where command gives the booty's screen position, trimmed and passed to tap.
		Exec("tap " + Exec("where Booty(Clone)").Trim());
		Assert.Equal(1, PlayerInfo.Instance.BootyCountInGame);
		// Ten seconds of killing every enemy clears all three waves and brings victory.
		for (int i = 0; i < 10; i++)
		{
			foreach (BEEnemy enemy in Enemies())
				Kill(enemy);
			Exec("wait 1");
		}
		Assert.Equal("VICTORY", Engine.FindPath("Canvas/UIResult/Dialog/Title").GetComponent<Text>().text);
		// On victory the in-game count is emptied into the saved count, which Stage reads back as
		// 1.
		Assert.Equal(0, PlayerInfo.Instance.BootyCountInGame);
		Player.Host.Start("Stage");
		Assert.Equal(1, PlayerInfo.Instance.BootyCount);
	}

	[Fact]
	public void CarrierLaunchesHelicoptersOnItsCooldownAndAtDeathAndTheParadroppedJeepsLand()
	{
		Player.Host.Start("Mission3");
		Exec(Indicator0);
		Exec(Indicator0);
		// By 6.5 seconds the carrier has launched one helicopter on its cooldown, and its death
		// launches a second.
		Exec("wait 6.5");
		Assert.Single(Enemies("Enemy3-MobSpawned"));
		BEEnemy carrier = Enemies("Enemy5")[0];
		Kill(carrier);
		Assert.Equal(2, Enemies("Enemy3-MobSpawned").Length);
		Exec("wait 4");
		BEEnemy[] jeeps = Enemies("Enemy1-MobSpawned");
		Assert.Equal(3, jeeps.Length);
		// Each of the three dropped jeeps has landed at ground height with the 60 health of a
		// jeep.
		Assert.All(jeeps, j => Assert.InRange(j.transform.position.y, -0.5f, 0));
		Assert.All(jeeps, j => Assert.Equal(60, j.GetComponent<BEHealth>().health));

		// A paradropper back from the pool sets out and drops again.
		BEEnemy paradropper = Enemies("Enemy6")[0];
		// The pool hands the same object back, so Init must run again to set it on the sky path;
		// it then drops three more jeeps.
		BEObjectPool.Unspawn(paradropper.gameObject);
		BEPath sky = GameObject.Find("Paths/PathParadrop").GetComponent<BEPath>();
		Assert.Same(paradropper, BEObjectPool.Spawn(TDDatabase.GetEnemyDef(paradropper.DatabaseID).prefab, GameObject.Find("Spawn").transform, sky.GetStart().position, Quaternion.identity).GetComponent<BEEnemy>());
		paradropper.Init(sky, 2, 0);
		Exec("wait 12");
		Assert.Equal(6, Enemies("Enemy1-MobSpawned").Length);

		// A helicopter back in the pool from the path end rises again from a carrier and costs no life
		// at its launch.
		Assert.Empty(Enemies("Enemy3-MobSpawned"));
		Assert.Equal(8, SceneGame.Life.Target());
		Assert.Same(carrier.gameObject, BEObjectPool.Spawn(TDDatabase.GetEnemyDef(carrier.DatabaseID).prefab, GameObject.Find("Spawn").transform, Vector3.zero, Quaternion.identity));
		carrier.Init(GameObject.Find("Paths/PathSea").GetComponent<BEPath>(), 2, 0);
		Kill(carrier);
		Transform helicopter = Enemies("Enemy3-MobSpawned").Single().transform;
		// The helicopter launched at the carrier's death climbs from this height, and the launch
		// costs no life.
		float launch = helicopter.position.y;
		Exec("wait 1");
		Assert.True(helicopter.gameObject.activeSelf);
		Assert.True(helicopter.position.y > launch);
		Assert.Equal(8, SceneGame.Life.Target());
	}

	[Fact]
	public void SupportPanelNeedsASupportShowsItsHintOnceAndTakesOneCallAMission()
	{
		Player.Host.Start("Mission1");
		Assert.False(Active("Canvas/PanelInGame/Support"));
		PlayerInfo.Instance.Support = 3;
		// The hint shows only on the first load with supports, not on the next.
		Player.Host.Start("Mission1");
		Assert.True(Active("Canvas/PanelInGame/Support/Hint"));
		Player.Host.Start("Mission1");
		Assert.True(Active("Canvas/PanelInGame/Support"));
		Assert.False(Active("Canvas/PanelInGame/Support/Hint"));
		SupportManager.Instance.CallSupport();
		// The second call in the same mission is refused, so only one support is spent.
		SupportManager.Instance.CallSupport();
		Assert.Equal(2, PlayerInfo.Instance.Support);
	}

	[Fact]
	public void NoBootyDropsOnAMissionAlreadyCleared()
	{
		Player.Host.Start("Mission1");
		BootyManager.Instance.dropChanceCount = 100;
		// Marks the mission as cleared once, which stops booty drops even at the raised chance.
		BESetting.SceneClearCount = 1;
		Exec(Indicator0);
		Exec(Indicator0);
		Exec("wait 1");
		Kill(Enemies()[0]);
		// Gives a drop time to appear before checking that none did.
		Exec("wait 0.1");
		Assert.Null(GameObject.Find("Booty(Clone)"));
	}
}
