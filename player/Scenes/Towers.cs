using System;
using System.Collections;
using BE;
using UnityEngine;

namespace Player
{
	// The towers: TDDatabase's TowerTypes with their upgrade trees, and the tower, bullet and explosion
	// prefabs (assets, see Prefab). A tower prefab is a BETurret with its BEWeapon (and a
	// BEWeaponEffector for the laser) on the root, a turning "Head" with the "Muzzle", and a "Range" disc.
	public static partial class Scenes
	{
		static partial void DataTowers(TDDatabase db)
		{
			GameObject rocket = Bullet<BERocket>("Rocket", BulletType.Rocket, DamageType.Explosion, true);
			BERocket r = rocket.GetComponent<BERocket>();
			r.speed = 20; r.exitHeight = 1; r.turnSpeed = 12; r.HitCheck = true; r.hitRange = 1; r.lifeTime = 3;
			GameObject flak = Bullet<BERocket>("RocketFlak", BulletType.Rocket, DamageType.Explosion, true);
			r = flak.GetComponent<BERocket>();
			r.speed = 20; r.exitHeight = 1; r.turnSpeed = 12; r.HitCheck = true; r.hitRange = 1; r.lifeTime = 3;
			r.broadAttackEnabled = true; r.broadAttackRange = 2.5f;

			GameObject mine = Bullet<BEMine>("Mine", BulletType.Mine, DamageType.Explosion, false);
			BEMine m = mine.GetComponent<BEMine>();
			m.lifeTime = 3; m.broadAttackEnabled = true; m.broadAttackRange = 2.5f;
			// The mine pulls itself down (G) and is pushed off with a speed: with the mass of one fixed
			// step, each force is that change of speed.
			Rigidbody body = mine.AddComponent<Rigidbody>();
			body.mass = Time.fixedDeltaTime;
			body.useGravity = false;
			Trigger(mine, 0.3f);

			GameObject torpedo = Bullet<BETorpedo>("Torpedo", BulletType.Torpedo, DamageType.Explosion, false);
			BETorpedo t = torpedo.GetComponent<BETorpedo>();
			t.StartSpeed = 6; t.speed = 10; t.lifeTime = 4;
			Trigger(torpedo, 0.8f);

			GameObject homing = Bullet<BEHomingTorpedo>("HomingTorpedo", BulletType.HomingTorpedo, DamageType.Explosion, true);
			BEHomingTorpedo h = homing.GetComponent<BEHomingTorpedo>();
			h.StartSpeed = 6; h.speed = 9; h.turnSpeed = 6; h.HitCheck = true; h.hitRange = 1.2f; h.lifeTime = 6;

			GameObject laser = Bullet<BELaserBullet>("Laser", BulletType.Laser, DamageType.Laser, false);
			laser.GetComponent<BELaserBullet>().lifeTime = 0.9f;

			db.Towers.Add(Tower(TowerID.Rocket, 50, "",
				Turret(TowerID.Rocket, TowerUpgradeType.None, rocket, MovType.Both, false, 12, 0.8f, 8, 1, 30),
				Upgrade(Turret(TowerID.Rocket, TowerUpgradeType.Type1, rocket, MovType.Both, false, 10, 0.8f, 8, 3, 30), 70, ""),
				Upgrade(Turret(TowerID.Rocket, TowerUpgradeType.Type2, flak, MovType.Both, false, 16, 0.8f, 9, 1, 30), 80, "Mission2"),
				Upgrade(Turret(TowerID.Rocket, TowerUpgradeType.Overdrive, rocket, MovType.Both, false, 16, 0.4f, 8, 1, 30), 120, "")));
			db.Towers.Add(Tower(TowerID.Mine, 60, "",
				Turret(TowerID.Mine, TowerUpgradeType.None, mine, MovType.Ground, false, 30, 2, 7, 1, 45),
				Upgrade(Turret(TowerID.Mine, TowerUpgradeType.Type1, mine, MovType.Ground, false, 45, 2, 7, 1, 45), 70, ""),
				Upgrade(Turret(TowerID.Mine, TowerUpgradeType.Type2, mine, MovType.Ground, false, 30, 1.5f, 9, 1, 45), 80, "")));
			db.Towers.Add(Tower(TowerID.Torpedo, 70, "",
				Turret(TowerID.Torpedo, TowerUpgradeType.None, torpedo, MovType.Ground, true, 40, 2, 10, 1, 0),
				Upgrade(Turret(TowerID.Torpedo, TowerUpgradeType.Type1, torpedo, MovType.Ground, true, 60, 2, 10, 1, 0), 80, ""),
				Upgrade(Turret(TowerID.Torpedo, TowerUpgradeType.Type2, torpedo, MovType.Ground, true, 40, 2, 10, 2, 0), 90, "")));
			db.Towers.Add(Tower(TowerID.HomingTorpedo, 90, "",
				Turret(TowerID.HomingTorpedo, TowerUpgradeType.None, homing, MovType.Ground, true, 25, 1.5f, 12, 1, 0),
				Upgrade(Turret(TowerID.HomingTorpedo, TowerUpgradeType.Type1, homing, MovType.Ground, true, 40, 1.5f, 12, 1, 0), 90, ""),
				Upgrade(Turret(TowerID.HomingTorpedo, TowerUpgradeType.Type2, homing, MovType.Ground, true, 25, 1.5f, 15, 1, 0), 90, "")));
			db.Towers.Add(Tower(TowerID.Laser, 80, "Mission3",
				Laser(Turret(TowerID.Laser, TowerUpgradeType.None, laser, MovType.Both, false, 20, 1, 7, 1, 0), BEEnemy.UnitEffectType.Damage, 20),
				Upgrade(Laser(Turret(TowerID.Laser, TowerUpgradeType.Type1, laser, MovType.Both, false, 30, 1, 7, 1, 0), BEEnemy.UnitEffectType.Damage, 30), 90, ""),
				Upgrade(Laser(Turret(TowerID.Laser, TowerUpgradeType.Type2, laser, MovType.Both, false, 0, 1, 8, 1, 0), BEEnemy.UnitEffectType.Slow, 0.5f), 90, ""),
				Upgrade(Laser(Turret(TowerID.Laser, TowerUpgradeType.Overdrive, laser, MovType.Both, false, 45, 1, 7, 1, 0), BEEnemy.UnitEffectType.Damage, 45), 140, "")));
		}

		// A tower standing in the scene: a copy of the prefab of that tower (and upgrade) at pos.
		public static BETurret PlaceTower(TowerID id, Vector3 pos, TowerUpgradeType upgrade = TowerUpgradeType.None, bool prebuilt = true)
		{
			BETurret turret = UnityEngine.Object.Instantiate(TDDatabase.GetTowerDef((int)id, upgrade).prefab);
			turret.transform.position = pos;
			turret.IsPrebuilded = prebuilt;
			return turret;
		}

		static void Trigger(GameObject go, float radius)
		{
			SphereCollider c = go.AddComponent<SphereCollider>();
			c.isTrigger = true;
			c.radius = radius;
		}

		// A bullet with its model (child 0), its particles, its explosion (unspawned by a timer, as the
		// particle prefab would do) and, for the rockets and homing torpedoes, a coloured trail.
		static GameObject Bullet<T>(string name, BulletType type, DamageType damage, bool trail) where T : BEBulletInterface
		{
			GameObject go = Prefab("Bullet" + name);
			Obj("Model", go);
			go.AddComponent<ParticleSystem>();
			T bullet = go.AddComponent<T>();
			bullet.bulletType = type;
			bullet.damageType = damage;
			bullet.EnemyTag = "Enemy";
			bullet.lifeTimeEnabled = true;
			if (type != BulletType.Laser)
			{
				bullet.Explosion = Prefab("Explosion" + name);
				bullet.Explosion.AddComponent<ParticleSystem>();
				bullet.Explosion.AddComponent<ExplosionTimer>();
				bullet.ExplosionSound = new AudioClip { name = "Explosion" + name };
			}
			if (trail)
			{
				TrailRenderer renderer = Obj("Trail", go).AddComponent<TrailRenderer>();
				Component change = go.AddComponent(Type.GetType("ChangeTrailColor, Game"));
				change.GetType().GetField("trailRender").SetValue(change, renderer);
				change.GetType().GetField("startColor").SetValue(change, Color.white);
				change.GetType().GetField("endColor").SetValue(change, new Color(1, 0.5f, 0, 0));
				change.GetType().GetField("speedChange").SetValue(change, 2f);
			}
			return go;
		}

		// damage and rate (seconds between volleys) for the weapon, burst shots a volley, the muzzle
		// pitched up by pitch degrees.
		static BETurret Turret(TowerID id, TowerUpgradeType upgrade, GameObject bullet, MovType attack, bool subs, float damage, float rate, float range, int burst, float pitch)
		{
			GameObject go = Prefab("Tower" + id + (upgrade == TowerUpgradeType.None ? "" : "_" + upgrade));
			GameObject head = Obj("Head", go);
			head.transform.localPosition = Vector3.up;
			GameObject muzzle = Obj("Muzzle", head);
			muzzle.transform.localPosition = new Vector3(0, 0.5f, 0.8f);
			muzzle.transform.localRotation = Quaternion.Euler(-pitch, 0, 0);
			GameObject disc = Obj("Range", go);
			disc.SetActive(false);
			BEWeapon weapon = go.AddComponent<BEWeapon>();
			weapon.Bullet = bullet;
			weapon.Muzzle = muzzle.transform;
			weapon.eAttackable = attack;
			weapon.canAttackSubmarines = subs;
			weapon.damage = damage;
			weapon.rateOfFire = rate;
			weapon.burstCount = burst;
			weapon.FireSound = new AudioClip { name = "Fire" + bullet.name };
			BETurret turret = go.AddComponent<BETurret>();
			turret.Type = (int)id;
			turret.Level = (int)upgrade;
			turret.AttackRange = range;
			turret.Weapon = weapon;
			turret.Head = head.transform;
			turret.goRange = disc;
			return turret;
		}

		// The laser's beam does no damage of its own: the effect it puts on the enemy does (value a
		// second), or slows it (value times its speed).
		static BETurret Laser(BETurret turret, BEEnemy.UnitEffectType effect, float value)
		{
			turret.gameObject.AddComponent<BEWeaponEffector>().effect = new BEWeaponEffector.Effect { type = effect, value = value };
			return turret;
		}

		static TowerDef Def(BETurret prefab, string unlock)
		{
			TowerDef def = new TowerDef();
			def.prefab = prefab;
			def.upgradeType = (TowerUpgradeType)prefab.Level;
			def.missionUnlockRequirement = unlock;
			def.Icon = new Sprite { name = prefab.name };
			def.BuildIcon = new Sprite { name = prefab.name + "Build" };
			def.DamageUpgradeIcon = new Sprite { name = prefab.name + "Damage" };
			def.Extands = new TowerDef[0];
			return def;
		}

		static TowerDef Upgrade(BETurret prefab, int price, string unlock)
		{
			TowerDef def = Def(prefab, unlock);
			def.UpgradePrice = price;
			return def;
		}

		// The upgrade tree: the in-mission upgrades (Type1, Type2, Overdrive) are learned in the shop,
		// each then raised by its stat upgrade (damage, range, rate of fire, in percent).
		static TowerType Tower(TowerID id, int price, string unlock, BETurret prefab, params TowerDef[] upgrades)
		{
			TowerType tower = new TowerType();
			tower.id = id;
			tower.order = (int)id;
			tower.Defs = Def(prefab, unlock);
			tower.Defs.BuildPrice = price;
			tower.Defs.SellPrice = price / 2;
			tower.Defs.Extands = upgrades;
			foreach (TowerDef def in upgrades)
				def.SellPrice = (price + def.UpgradePrice) / 2;
			bool overdrive = upgrades.Length > 2;
			tower.upgrades = new TowerUpgrade[overdrive ? 9 : 6];
			tower.upgrades[0] = new TowerUpgrade { type = TowerUpgradeType.Type1, cost = 100 };
			tower.upgrades[1] = new TowerUpgrade { type = TowerUpgradeType.Type2, cost = 150 };
			tower.upgrades[2] = new TowerUpgrade { type = TowerUpgradeType.Type1_Up1, cost = 80, value = 10, stat = WeaponBuff.Stat.damage, next = TowerUpgradeType.Type1_Up2 };
			tower.upgrades[3] = new TowerUpgrade { type = TowerUpgradeType.Type2_Up1, cost = 80, value = 15, stat = WeaponBuff.Stat.range, next = TowerUpgradeType.Type2_Up2 };
			tower.upgrades[4] = new TowerUpgrade { type = TowerUpgradeType.Type1_Up2, cost = 160, value = 10, stat = WeaponBuff.Stat.damage };
			tower.upgrades[5] = new TowerUpgrade { type = TowerUpgradeType.Type2_Up2, cost = 160, value = 15, stat = WeaponBuff.Stat.range };
			if (overdrive)
			{
				tower.upgrades[6] = new TowerUpgrade { type = TowerUpgradeType.Overdrive, cost = 250 };
				tower.upgrades[7] = new TowerUpgrade { type = TowerUpgradeType.Overdrive_Up1, cost = 120, value = 20, stat = WeaponBuff.Stat.rateOfFire, next = TowerUpgradeType.Overdrive_Up2 };
				tower.upgrades[8] = new TowerUpgrade { type = TowerUpgradeType.Overdrive_Up2, cost = 240, value = 20, stat = WeaponBuff.Stat.rateOfFire };
			}
			return tower;
		}
	}

	// Stands in for the despawn timer on an explosion's particle prefab: back to the pool after delay.
	public class ExplosionTimer : MonoBehaviour
	{
		public float delay = 1f;

		void OnEnable()
		{
			StartCoroutine(Unspawn());
		}

		IEnumerator Unspawn()
		{
			yield return new WaitForSeconds(delay);
			BEObjectPool.Unspawn(gameObject);
		}
	}
}
