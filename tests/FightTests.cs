using System;
using System.IO;
using BE;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class FightTests
{
	public FightTests()
	{
		Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.GetTempFileName());
	}

	// An enemy of the mission's data standing still at pos (no path).
	static BEEnemy Enemy(int id, Vector3 pos)
	{
		GameObject go = BEObjectPool.Spawn(TDDatabase.GetEnemyDef(id).prefab, pos, Quaternion.identity);
		BEEnemy enemy = go.GetComponent<BEEnemy>();
		SceneGame.instance.EnemyAdd(enemy);
		enemy.Init();
		return enemy;
	}

	[Fact]
	public void TowerKillsTheWaveInItsRangeAndTheRewardsArePaid()
	{
		Player.Host.Start("Mission1");
		Player.Scenes.PlaceTower(TowerID.Rocket, new Vector3(0, 0, 5));
		Player.Scenes.PlaceTower(TowerID.Laser, new Vector3(-8, 0, 5));
		Player.Host.Exec("click Canvas/PanelInGame/Indicators/Indicator0");
		Player.Host.Exec("click Canvas/PanelInGame/Indicators/Indicator0");
		double gold = SceneGame.Gold.Target();
		Player.Host.Exec("wait 15");
		Assert.Equal(gold + 2 * TDDatabase.GetEnemyDef(0).Reward, SceneGame.Gold.Target());
		Assert.Equal(10, SceneGame.Life.Target());
	}

	// Jeep 0 and Tank 1 are ground, Helicopter 2 air, Submarine 3 under water.
	[Theory]
	[InlineData(TowerID.Rocket, 2, 3)]
	[InlineData(TowerID.Mine, 0, 2)]
	[InlineData(TowerID.Torpedo, 3, 2)]
	[InlineData(TowerID.HomingTorpedo, 1, 2)]
	[InlineData(TowerID.Laser, 0, 3)]
	public void EachBulletKillsWhatItsWeaponCanAttackAndLeavesTheRest(TowerID tower, int can, int cannot)
	{
		Player.Host.Start("Mission1");
		BETurret turret = Player.Scenes.PlaceTower(tower, new Vector3(0, 0, -25));
		BEEnemy other = Enemy(cannot, new Vector3(-5, cannot == 2 ? 4 : 0, -25));
		Player.Host.Exec("wait 3");
		Assert.Null(turret.getGoTarget());
		BEEnemy enemy = Enemy(can, new Vector3(5, can == 2 ? 4 : 0, -25));
		double gold = SceneGame.Gold.Target();
		Player.Host.Exec("wait 20");
		Assert.True(enemy.GetComponent<BEHealth>().dead);
		Assert.Equal(gold + TDDatabase.GetEnemyDef(can).Reward, SceneGame.Gold.Target());
		Assert.Equal(other.GetComponent<BEHealth>().healthMax, other.GetComponent<BEHealth>().health);
	}

	[Fact]
	public void FrostLaserSlowsItsTargetUntilTheBeamEnds()
	{
		Player.Host.Start("Mission2");
		BEEnemy jeep = Enemy(0, Vector3.zero);
		jeep.Init(GameObject.Find("Paths/PathAstar").GetComponent<BEPath>(), 1, 0);
		BETurret turret = Player.Scenes.PlaceTower(TowerID.Laser, new Vector3(-18, 0, -7), TowerUpgradeType.Type2);
		Player.Host.Exec("wait 0.5");
		AIPath ai = jeep.GetComponent<AIPath>();
		Assert.Equal(3, ai.speed);
		UnityEngine.Object.Destroy(turret.gameObject);
		Player.Host.Exec("wait 1");
		Assert.Equal(6, ai.speed);
		Assert.Equal(72, jeep.GetComponent<BEHealth>().health);
	}
}
