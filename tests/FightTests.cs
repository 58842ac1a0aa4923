/*
 * Places towers with Player.Scenes.PlaceTower and enemies from the object pool, lets the game run,
 * then checks kills, rewards, slowdowns and upgraded stats. Enemy registers a still enemy with
 * SceneGame before calling its Init. The tests compare gold with TDDatabase rewards and health
 * with the enemy's maximum.
 */
using BE;
using UnityEngine;
using Xunit;

// Towers fight. Enemies of Mission1's data: Jeep 0 and Tank 1 (ground), Helicopter 2 (air),
// Submarine 3. Towers stand in the scene as prebuilt ones (Scenes.PlaceTower).
[Collection("engine")]
public class FightTests : PlayerTest
{
	// An enemy standing still at pos (no path); an air one at its flying height.
	static BEHealth Enemy(int id, float x, float z)
	{
		GameObject go = BEObjectPool.Spawn(TDDatabase.GetEnemyDef(id).prefab, new Vector3(x, id == 2 ? 4 : 0, z), Quaternion.identity);
		SceneGame.instance.EnemyAdd(go.GetComponent<BEEnemy>());
		go.GetComponent<BEEnemy>().Init();
		return go.GetComponent<BEHealth>();
	}

	[Fact]
	public void TowersKillTheWaveInTheirRangeAndTheRewardsArePaid()
	{
		Player.Host.Start("Mission1");
		Player.Scenes.PlaceTower(TowerID.Rocket, new Vector3(0, 0, 5));
		Player.Scenes.PlaceTower(TowerID.Laser, new Vector3(-8, 0, 5));
		Exec("click Canvas/PanelInGame/Indicators/Indicator0");
		Exec("click Canvas/PanelInGame/Indicators/Indicator0");
		double gold = SceneGame.Gold.Target();
		Exec("wait 15");
		// Gold rises by exactly two jeep rewards and life stays at 10.
		Assert.Equal(gold + 2 * TDDatabase.GetEnemyDef(0).Reward, SceneGame.Gold.Target());
		Assert.Equal(10, SceneGame.Life.Target());
	}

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
		BEHealth other = Enemy(cannot, -5, -25);
		Exec("wait 3");
		// After 3 seconds the tower has no target, since the only enemy nearby is one it can't
		// attack.
		Assert.Null(turret.getGoTarget());
		BEHealth enemy = Enemy(can, 5, -25);
		double gold = SceneGame.Gold.Target();
		Exec("wait 20");
		Assert.True(enemy.dead);
		Assert.Equal(gold + TDDatabase.GetEnemyDef(can).Reward, SceneGame.Gold.Target());
		// The enemy the weapon can't attack keeps its full health.
		Assert.Equal(other.healthMax, other.health);
		// Every bullet fired is back in the pool.
		Assert.Null(GameObject.Find(turret.Weapon.Bullet.name + "(Clone)"));
	}

	[Fact]
	public void FrostLaserSlowsItsTargetUntilTheBeamEnds()
	{
		Player.Host.Start("Mission2");
		BEEnemy jeep = BEObjectPool.Spawn(TDDatabase.GetEnemyDef(0).prefab).GetComponent<BEEnemy>();
		// Init with PathAstar puts the jeep on a path; the Type2 laser cuts its speed from 6 to 3
		// until the tower is destroyed.
		jeep.Init(GameObject.Find("Paths/PathAstar").GetComponent<BEPath>(), 1, 0);
		BETurret turret = Player.Scenes.PlaceTower(TowerID.Laser, new Vector3(-18, 0, -7), TowerUpgradeType.Type2);
		Exec("wait 0.5");
		AIPath ai = jeep.GetComponent<AIPath>();
		Assert.Equal(3, ai.speed);
		UnityEngine.Object.Destroy(turret.gameObject);
		Exec("wait 1");
		Assert.Equal(6, ai.speed);
		// Health ends at 60 * 1.2 = 72.
		Assert.Equal(60 * 1.2f, jeep.GetComponent<BEHealth>().health);
	}

	[Fact]
	public void LearnedUpgradesRaiseTheStatsTheTowerFightsWith()
	{
		Player.Host.Start("Mission1");
		PlayerInfo.Instance.SetTowerUpgradeTypeLearned(TowerID.Rocket, TowerUpgradeType.Type1_Up1);
		PlayerInfo.Instance.SetTowerUpgradeTypeLearned(TowerID.Rocket, TowerUpgradeType.Type2_Up1);
		BETurret turret = Player.Scenes.PlaceTower(TowerID.Rocket, new Vector3(0, 0, -25));
		// The two learned upgrades scale damage by 1.1 (12 to 13.2) and range by 1.15 (8 to 9.2);
		// rate of fire reads 0.8.
		Assert.Equal(12 * 1.1f, turret.GetStat(WeaponBuff.Stat.damage), 3);
		Assert.Equal(8 * 1.15f, turret.GetStat(WeaponBuff.Stat.range), 3);
		Assert.Equal(0.8f, turret.GetStat(WeaponBuff.Stat.rateOfFire), 3);
		BEHealth tank = Enemy(1, 9.8f, -25);
		Exec("wait 1");
		// After one second the 200 health tank has taken one hit of 13.2.
		Assert.Equal(200 - 12 * 1.1f, tank.health, 3);
	}
}
