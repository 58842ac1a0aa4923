/*
 * Creates the data the missions rely on: one scene entry per mission, a health bar prefab shared
 * by every enemy, four enemy types plus the ones DataCarriers adds, and the default ability set.
 * Enemy builds each prefab and appends its EnemyDef. Each enemy's DatabaseID is read from
 * Enemies.Count before the Add, so it matches the index its def receives.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BE;

namespace Player
{
	public static partial class Scenes
	{
		// A prefab asset (out of the scene, kept across loads), with its components.
		public static GameObject Prefab(string name, params Type[] components)
		{
			return Engine.Prefab(new GameObject(name, components));
		}

		// The missions (ids from 0, scene "Mission" + (id + 1)) and the enemies their waves spawn
		// (EnemyDef index = DatabaseID; SceneHPMultiplier by mission id).
		static partial void DataMissions(BE.TDDatabase db)
		{
			// Entry i is the star count mission id i needs; Mission3 (id 2) needs 4.
			int[] needStars = { 0, 1, 4 };
			for (int i = 0; i < needStars.Length; i++)
			{
				db.Scenes.Add(new SceneType { id = i, Name = "Mission" + (i + 1), scene = "Mission" + (i + 1), Icon = new Sprite { name = "Mission" + (i + 1) },
					NormalHPScaler = 1, HardHPScaler = 1.5f, InsaneHPScaler = 2, needStars = needStars[i] });
			}

			GameObject bar = Prefab("HealthBar", typeof(RectTransform));
			UIHealthBar healthBar = bar.AddComponent<UIHealthBar>();
			healthBar.Text = Label("Text", bar);
			healthBar.Health = UI("Health", bar).AddComponent<Slider>();
			healthBar.Shield = UI("Shield", bar).AddComponent<Slider>();
			// The shield slider starts hidden.
			healthBar.Shield.gameObject.SetActive(false);
			healthBar.Underwater = UI("Underwater", bar).AddComponent<Image>();

			Enemy(db, "Jeep", MovType.Ground, 60, 6, 5, TargetOrder.Weakest, bar);
			Enemy(db, "Tank", MovType.Ground, 200, 3, 15, TargetOrder.Strongest, bar);
			Enemy(db, "Helicopter", MovType.Air, 80, 5, 10, TargetOrder.Weakest, bar);
			Enemy(db, "Submarine", MovType.Submarine, 150, 4, 12, TargetOrder.Strongest, bar);
			DataCarriers(db, bar);

			// The ability set selected by default; DataAbilities gives it its slots.
			AbilitySet set = Prefab("AbilitySet0").AddComponent<AbilitySet>();
			set.setname = "BASIC";
			set.slots = new AbilitySet.AbilitySlot[0];
			db.AbilitySets.Add(set);
		}

		static GameObject Enemy(BE.TDDatabase db, string name, MovType type, float hp, float speed, int reward, TargetOrder category, GameObject bar)
		{
			GameObject go = Prefab(name, typeof(SphereCollider), typeof(BEHealth), typeof(BEPathFollower), typeof(BEEnemy));
			go.tag = "Enemy";
			go.GetComponent<SphereCollider>().radius = 1;
			BEHealth health = go.GetComponent<BEHealth>();
			health.healthMax = hp;
			health.categoty = category;
			health.prefHealthBar = bar;
			BEPathFollower follower = go.GetComponent<BEPathFollower>();
			follower.moveSpeed = speed;
			// Air units follow their path 4 units up; ground and submarine units stay at height 0.
			follower.height = type == MovType.Air ? 4 : 0;
			BEEnemy enemy = go.GetComponent<BEEnemy>();
			enemy.eMovType = type;
			// Count is read before the Add below, so DatabaseID equals the index this enemy's def
			// gets.
			enemy.DatabaseID = db.Enemies.Count;
			Obj("Model", go, typeof(MeshRenderer));
			// Only units that are not airborne get the wake particles.
			if (type != MovType.Air)
			{
				WaveParticles wake = Obj("WaveParticles", go, typeof(ParticleSystem), typeof(ParticleSystemRenderer)).AddComponent<WaveParticles>();
				wake.particlesRend = wake.GetComponents<ParticleSystemRenderer>();
			}
			db.Enemies.Add(new EnemyDef { Name = "Enemies/" + name, Explain = "Enemies/" + name + "_DESC", prefab = go, Reward = reward,
				SceneHPMultiplier = new float[] { 1, 1.2f, 1.5f } });
			return go;
		}
	}
}
