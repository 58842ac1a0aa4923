using UnityEngine;
using UnityEngine.UI;
using BE;

namespace Player
{
	// The abilities: a prefab (asset) each, its AbilityBase on the root with its marker, rockets, beam,
	// mines or fence as children, and the sets of them (TDDatabase.AbilitySets, set id = index).
	// Set 0 is the player's (PlayerInfo.GetAbilitySetSelected); the other missions force theirs.
	public static partial class Scenes
	{
		static partial void DataAbilities(BE.TDDatabase db)
		{
			GameObject blast = Prefab("AbilityExplosion", typeof(ParticleSystem), typeof(ExplosionTimer));

			AbilityAirstrike airstrike = Ability<AbilityAirstrike>("Airstrike");
			Obj("Target", airstrike.gameObject, typeof(MeshRenderer));
			airstrike.bullets = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				// The collider is only the argument of the blast's OnTriggerEnter; off, it touches nothing.
				GameObject go = Obj("Rocket" + (i + 1), airstrike.gameObject, typeof(SphereCollider), typeof(AirStrkieRocket));
				go.transform.localPosition = new Vector3(2 * (i - 1), 0, -3);
				go.GetComponent<SphereCollider>().enabled = false;
				AirStrkieRocket rocket = go.GetComponent<AirStrkieRocket>();
				rocket.damageDirect = 30;
				rocket.radiusOnHit = 4;
				go.AddComponent<OnDestroySpawn>().prefab = blast;
				go.SetActive(false);
				airstrike.bullets[i] = go;
			}

			AbilityArea area = Ability<AbilityArea>("Area");
			TowerSlow slow = area.gameObject.AddComponent<TowerSlow>();
			slow.range = 6;
			slow.rangeObject = Obj("Range", area.gameObject, typeof(MeshRenderer));
			slow.rangeObject.SetActive(false);
			slow.effects = new BEEnemy.UnitEffect[] { new BEEnemy.UnitEffect { type = BEEnemy.UnitEffectType.Slow, value = 0.4f } };

			AbilityFence fence = Ability<AbilityFence>("Fence");
			for (int i = 0; i < 4; i++)
			{
				GameObject go = Obj("Barrier" + (i + 1), fence.gameObject);
				go.transform.localPosition = new Vector3(3 * i - 4.5f, 0, 0);
				go.tag = "Fence";
				Sensor(go, 1);
			}

			AbilityFinance finance = Ability<AbilityFinance>("Finance");
			finance.immediateUse = true;
			finance.lifeCount = 1;
			finance.goldCount = 50;

			AbilityLaser laser = Ability<AbilityLaser>("Laser");
			laser.fireTime = 5;
			Obj("Target", laser.gameObject, typeof(MeshRenderer));
			// The beam stands above the marker and burns what its end (the trigger 30 ahead) touches;
			// BeamTarget, dragged with the mouse, leads it.
			GameObject beam = Obj("Beam", laser.gameObject, typeof(LineRenderer), typeof(F3DParticleScale));
			beam.transform.localPosition = new Vector3(0, 30, 0);
			AbilityLaserBeam laserBeam = beam.AddComponent<AbilityLaserBeam>();
			laserBeam.effects = new BEEnemy.UnitEffect[] { new BEEnemy.UnitEffect { type = BEEnemy.UnitEffectType.Damage, value = 40 } };
			laserBeam.plasmabeamHeavyOpen = new AudioClip { name = "PlasmaBeamOpen" };
			laserBeam.plasmabeamHeavyLoop = new AudioClip { name = "PlasmaBeamLoop" };
			laserBeam.plasmabeamHeavyClose = new AudioClip { name = "PlasmaBeamClose" };
			SphereCollider end = beam.AddComponent<SphereCollider>();
			end.isTrigger = true;
			end.radius = 2;
			end.center = new Vector3(0, 0, 30);
			laser.bullets = new GameObject[] { beam };
			GameObject mover = Obj("BeamTarget", laser.gameObject, typeof(SphereCollider), typeof(BeamTarget));
			mover.GetComponent<SphereCollider>().radius = 3;
			mover.GetComponent<BeamTarget>().laser = laserBeam;

			AbilityMine mine = Ability<AbilityMine>("Mine");
			mine.damageDirect = 40;
			for (int i = 0; i < 5; i++)
			{
				GameObject go = Obj(i == 0 ? "Mine" : "SubMine" + i, mine.gameObject, typeof(LandMine));
				go.transform.localPosition = i == 0 ? Vector3.zero : Quaternion.Euler(0, 90 * i, 0) * new Vector3(0, 0, 2.5f);
				go.GetComponent<LandMine>().isSubMine = i > 0;
				Sensor(go, 0.8f);
				go.AddComponent<OnDestroySpawn>().prefab = blast;
			}

			AbilitySeeker seeker = Ability<AbilitySeeker>("Seeker");
			seeker.damage = 60;
			seeker.lockRadius = 8;
			seeker.affected = MovTypeMask.Ground | MovTypeMask.Air;
			seeker.failed = new AudioClip { name = "SeekerFailed" };
			seeker.mark = Obj("Mark", seeker.gameObject, typeof(MeshRenderer)).transform;
			seeker.rockets = new BEBulletInterface[2];
			for (int i = 0; i < 2; i++)
			{
				GameObject go = Obj("Rocket" + (i + 1), seeker.gameObject, typeof(ParticleSystem));
				Obj("Model", go);
				go.transform.localPosition = new Vector3(2 * i - 1, 0.5f, 0);
				go.transform.localRotation = Quaternion.Euler(-90, 0, 0);
				BERocket rocket = go.AddComponent<BERocket>();
				rocket.speed = 20; rocket.exitHeight = 3; rocket.turnSpeed = 12; rocket.HitCheck = true; rocket.hitRange = 1;
				rocket.lifeTimeEnabled = true; rocket.lifeTime = 4;
				rocket.EnemyTag = "Enemy";
				rocket.damageType = DamageType.Explosion;
				rocket.Explosion = blast;
				seeker.rockets[i] = rocket;
			}

			db.AbilitySets[0].slots = new AbilitySet.AbilitySlot[] { Slot(airstrike, 3, 5), Slot(finance, 2, 10), Slot(seeker, -1, 8) };
			db.AbilitySets.Add(Set(1, "TRAPS", Slot(area, 2, 10), Slot(seeker, 3, 6)));
			db.AbilitySets.Add(Set(2, "ALL", Slot(laser, 2, 8), Slot(mine, 3, 6), Slot(fence, 3, 6), Slot(area, -1, 10),
				Slot(seeker, -1, 8), Slot(airstrike, -1, 5), Slot(finance, -1, 10)));
		}

		static T Ability<T>(string name) where T : AbilityBase
		{
			T ability = Prefab(name).AddComponent<T>();
			ability.icon = new Sprite { name = name };
			ability.activeSound = new AudioClip { name = name };
			return ability;
		}

		static AbilitySet.AbilitySlot Slot(AbilityBase ability, int limit, float cooldown)
		{
			return new AbilitySet.AbilitySlot { ability = ability, limit = limit, cooldown = cooldown };
		}

		static AbilitySet Set(int id, string name, params AbilitySet.AbilitySlot[] slots)
		{
			AbilitySet set = Prefab("AbilitySet" + id).AddComponent<AbilitySet>();
			set.id = id;
			set.setname = name;
			set.slots = slots;
			return set;
		}

		// A trigger that AbilityBase.Use switches on when the ability is placed.
		static void Sensor(GameObject go, float radius)
		{
			CapsuleCollider c = go.AddComponent<CapsuleCollider>();
			c.isTrigger = true;
			c.radius = radius;
			c.enabled = false;
		}

		// The mission's ability bar: three slots (AbilityManager shows as many as the mission and the
		// mode allow) at the bottom right, the stop area over them while a marker is out. Mission1
		// takes the player's set in two slots; the others force the set of their id.
		static partial void MissionAbilities()
		{
			AbilityManager manager = Engine.FindPath("Canvas/PanelInGame/Abilities").GetComponent<AbilityManager>();
			manager.stopTargetArea.transform.position = new Vector3(1130, 70, 0);
			((RectTransform)manager.stopTargetArea.transform).sizeDelta = new Vector2(300, 140);
			manager.abilityButtons = new AbilityActionButton[3];
			for (int i = 0; i < 3; i++)
			{
				Button button = Button("Ability" + (i + 1), manager.abilitysObject, null);
				button.transform.position = new Vector3(1030 + 100 * i, 70, 0);
				AbilityActionButton slot = button.gameObject.AddComponent<AbilityActionButton>();
				slot.button = button;
				slot.icon = button.GetComponent<Image>();
				slot.countText = Label("Count", button.gameObject);
				// Pressed, a targeted ability puts out its marker to drag and an immediate one fires.
				button.onClick.AddListener(slot.Action);
				manager.abilityButtons[i] = slot;
			}

			SceneGame game = Engine.FindPath("SceneGame").GetComponent<SceneGame>();
			if (BESetting.ActiveSceneID == 0)
				game.abilitySlotsAvailable = 2;
			else
				game.forcedAbilitySet = TDDatabase.instance.AbilitySets[BESetting.ActiveSceneID];
		}
	}
}
