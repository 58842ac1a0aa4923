/*
 * Adds two carrier enemies to the data and adds the support, booty and map parts to each mission.
 * DataCarriers appends the carriers to db.Enemies after the Jeep and Helicopter entries it borrows
 * prefabs from, and keeps their indices in static fields. MissionSupport finds by name the canvas,
 * paths and spawner that BuildMission made. For ActiveSceneID 2 it uses the stored indices in a
 * new first wave. SupportUnit builds the support helicopter from the rocket tower's bullet, so the
 * tower data must already exist.
 */
using UnityEngine;
using UnityEngine.UI;
using BE;

namespace Player
{
	// The mission's support unit (its panel and prefab), the booty, the map's centre and drop zones,
	// and the carriers: a ship launching helicopters and a paradropper dropping jeeps, Mission3's
	// first wave.
	public static partial class Scenes
	{
		/// <summary>
		/// These are set by DataCarriers and read by MissionSupport, so the data must be built
		/// before a mission's parts.
		/// </summary>
		static int carrierId, paradropperId;

		// The carrier enemies, after the others of DataMissions.
		static void DataCarriers(TDDatabase db, GameObject bar)
		{
			// The list's count just before Enemy is called becomes the id of the entry made next,
			// and the same happens for the paradropper below.
			carrierId = db.Enemies.Count;
			GameObject carrier = Enemy(db, "Carrier", MovType.Ground, 300, 2, 20, TargetOrder.Strongest, bar);
			MobSpawner mobs = carrier.AddComponent<MobSpawner>();
			// The Helicopter and Jeep entries must already be in the list at their indices.
			mobs.spawn = db.Enemies[Helicopter].prefab.GetComponent<BEEnemy>();
			mobs.helicopterSpawnPoint = Obj("HelicopterSpawnPoint", carrier).transform;
			mobs.helicopterSpawnPoint.localPosition = new Vector3(0, 2, -2);
			mobs.cooldown = 6;
			mobs.onDeath = true;

			paradropperId = db.Enemies.Count;
			Paradroper drops = Enemy(db, "Paradropper", MovType.Air, 120, 6, 15, TargetOrder.Strongest, bar).AddComponent<Paradroper>();
			drops.spawn = db.Enemies[Jeep].prefab.GetComponent<BEEnemy>();
			drops.cooldown = 1.5f;
			drops.spawnMax = 3;
		}

		static partial void MissionSupport()
		{
			Obj("MapBorder").AddComponent<MapBorder>().Center = Vector3.zero;
			PlatformSpawner zones = Obj("PlatformSpawner").AddComponent<PlatformSpawner>();
			// The two drop zones are children of the spawner, placed at (-15, 0, 8) and (5, 0,
			// 14).
			zones.points = new Transform[] { Obj("DropZone1", zones.gameObject).transform, Obj("DropZone2", zones.gameObject).transform };
			zones.points[0].position = new Vector3(-15, 0, 8);
			zones.points[1].position = new Vector3(5, 0, 14);

			// This relies on BuildMission's Canvas and PanelInGame existing when it runs.
			GameObject panelInGame = GameObject.Find("Canvas").transform.Find("PanelInGame").gameObject;
			SupportManager support = Obj("SupportManager").AddComponent<SupportManager>();
			support.panel = UI("Support", panelInGame);
			support.countText = Label("Count", Button("Button", support.panel, support.CallSupport).gameObject);
			support.hintPanel = UI("Hint", support.panel, typeof(Image));
			Label("Text", support.hintPanel, "Call the support helicopter: it lands in the middle of the map and hunts the enemies.");
			support.spawnSound = new AudioClip { name = "SupportSpawn" };
			support.unit = SupportUnit();

			BootyManager booty = Obj("BootyManager").AddComponent<BootyManager>();
			booty.bootyPrefab = Prefab("Booty", typeof(SphereCollider));
			booty.bootyPrefab.tag = "Booty";
			Obj("Model", booty.bootyPrefab, typeof(MeshRenderer));
			booty.takeSound = new AudioClip { name = "BootyTake" };
			booty.dropChanceCount = 20;

			// Inserting at 0 makes the carrier and paradropper the first wave of Mission3, ahead
			// of the four waves from BuildMission.
			if (BESetting.ActiveSceneID == 2)
			{
				BEPath sea = GameObject.Find("PathSea").GetComponent<BEPath>();
				BEPath sky = Path(GameObject.Find("Paths"), "PathParadrop", BEPath.Method.waypoint, new Vector3(-25, 8, -12), new Vector3(25, 8, -12));
				GameObject.Find("Spawn").GetComponent<BESpawn>().Waves.Insert(0, Wave(30, Item(carrierId, 1, sea), Item(paradropperId, 1, sky)));
			}
		}

		// A helicopter hovering 10 above the ground: rockets (the rocket tower's), the farthest enemy
		// first, any that is not under water.
		static GameObject SupportUnit()
		{
			GameObject go = Prefab("SupportUnit", typeof(AudioSource), typeof(BEHealth), typeof(BEWeapon), typeof(BEUnit));
			BEHealth health = go.GetComponent<BEHealth>();
			// Both values are set to 500, so the unit starts at full health.
			health.healthMax = health.health = 500;
			GameObject model = Obj("Model", go, typeof(MeshRenderer), typeof(UnitHover));
			GameObject muzzle = Obj("Muzzle", go);
			muzzle.transform.localPosition = new Vector3(0, -1, 1);
			BEWeapon weapon = go.GetComponent<BEWeapon>();
			// The weapon borrows the base rocket tower's bullet from the tower data.
			weapon.Bullet = TDDatabase.GetTowerDef((int)TowerID.Rocket, TowerUpgradeType.None).prefab.Weapon.Bullet;
			weapon.Muzzle = muzzle.transform;
			weapon.eAttackable = MovType.Both;
			weapon.damage = 40;
			weapon.rateOfFire = 0.5f;
			weapon.FireSound = new AudioClip { name = "FireSupport" };
			BEUnit unit = go.GetComponent<BEUnit>();
			unit.Weapon = weapon;
			unit.model = model;
			unit.eMovType = MovType.Air;
			unit.Order = TargetOrder.Farest;
			unit.FindRange = 25;
			unit.FollowRange = 12;
			unit.audioEngine = new AudioClip { name = "SupportEngine" };
			unit.audioDead = new AudioClip { name = "SupportDead" };
			return go;
		}
	}
}
