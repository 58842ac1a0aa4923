using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BE
{
	// An enemy on its path (BEPathFollower). Killed, it pays its reward (SceneGame.EnemyDead); at
	// the end of its path it walks off the map and costs a life (SceneGame.EnemyPassed). Either way
	// it goes back to the pool.
	public class BEEnemy : MonoBehaviour
	{
		public enum UnitEffectType
		{
			Slow = 0,
			Damage = 1,
		}

		[Serializable]
		public class UnitEffect
		{
			public UnitEffectType type;
			public GameObject owner;
			public int weaponId;
			public float value;
		}

		public MovType eMovType;
		public int DatabaseID;

		BEHealth health;
		BEPathFollower follower;
		List<UnitEffect> effects = new List<UnitEffect>();
		GameObject goTarget;

		void Awake()
		{
			health = GetComponent<BEHealth>();
			follower = GetComponent<BEPathFollower>();
			health.DeadNotifier = "DeadNotifier";
			follower.EndNotifier = "PathEnd";
		}

		public void Init()
		{
			health.Reset();
			effects.Clear();
			goTarget = null;
			Move(true);
		}

		// Hit points: the prefab's, times the enemy's multiplier for the mission (SceneHPMultiplier by
		// mission id) and the mission's scaler for the mode (0 normal, 1 hard, 2 insane).
		public void Init(BEPath path, int sceneID, int mode)
		{
			SceneType scene = TDDatabase.GetScene(sceneID);
			float scaler = mode == 2 ? scene.InsaneHPScaler : (mode == 1 ? scene.HardHPScaler : scene.NormalHPScaler);
			health.HPScale = TDDatabase.GetEnemyDef(DatabaseID).SceneHPMultiplier[sceneID] * scaler;
			Init();
			follower.Init(path, 0);
		}

		// While an effect lasts: Slow multiplies the path speed by value, Damage takes value health a
		// second.
		public void AddEffect(BEEnemy.UnitEffect effect)
		{
			effects.Add(effect);
			if (effect.type == UnitEffectType.Slow)
				follower.setSlow(effect.value);
			else
				StartCoroutine(DamageOverTime(effect));
		}

		public void RemoveEffect(BEEnemy.UnitEffect effect)
		{
			effects.Remove(effect);
			if (effect.type == UnitEffectType.Slow && !effects.Exists(x => x.type == UnitEffectType.Slow))
				follower.ReturnDefaultMoveSpeed();
		}

		IEnumerator DamageOverTime(UnitEffect effect)
		{
			// It also ends with its owner (e.g. the laser ability's beam).
			while (effects.Contains(effect) && effect.owner && !health.dead)
			{
				health.OnDamage(effect.value * Time.deltaTime, Vector3.zero, DamageType.Laser);
				yield return null;
			}
			effects.Remove(effect);
		}

		// Abilities: an airstrike's blast and a mine (which goes off) take damageDirect plus
		// damageСoefficient of the full health; a fence stuns for AbilityFence.stunTime; an effect
		// source (the laser ability's beam) puts its effects on.
		void OnTriggerEnter(Collider other)
		{
			AirStrkieRocket rocket = other.GetComponent<AirStrkieRocket>();
			LandMine mine = other.GetComponent<LandMine>();
			EffectSource source = other.GetComponent<EffectSource>();
			if (rocket)
				health.OnDamage(rocket.damageDirect + rocket.damageСoefficient * health.healthMax * health.HPScale, Vector3.zero, DamageType.Explosion);
			else if (mine)
			{
				health.OnDamage(mine.damageDirect + mine.damageСoefficient * health.healthMax * health.HPScale, Vector3.zero, DamageType.Explosion);
				mine.GetComponent<OnDestroySpawn>().Destroy();
				Destroy(mine.gameObject);
			}
			else if (other.tag == "Fence")
				StartCoroutine(Stun(AbilityFence.stunTime));
			else if (source)
				foreach (UnitEffect effect in source.effects)
					AddEffect(effect);
		}

		// Stunned, the enemy stands: its path following (and navmesh or A* agent) is off.
		IEnumerator Stun(float time)
		{
			Move(false);
			yield return new WaitForSeconds(time);
			Move(true);
		}

		void Move(bool on)
		{
			foreach (Behaviour mover in new Behaviour[] { follower, GetComponent<UnityEngine.AI.NavMeshAgent>(), GetComponent<AIPath>() })
				if (mover)
					mover.enabled = on;
		}

		// The unit that attacks this enemy; it tells when it is gone (ObjectDestroyed).
		public void TargetSet(GameObject go)
		{
			goTarget = go;
		}

		public void ObjectDestroyed(GameObject go)
		{
			if (goTarget == go)
				goTarget = null;
		}

		// It may drop booty, and its parts hear of the death (a carrier's MobSpawner spawns once more).
		public void DeadNotifier()
		{
			SceneGame.instance.EnemyDead(DatabaseID, this);
			BootyManager.Instance.EnemyDie(transform.position);
			gameObject.SendMessage("OnDead", SendMessageOptions.DontRequireReceiver);
			Achievements.AchievementsManager.Instance.CallSignal(new AchevementSignalKill());
			health.Dead();
			// Its wake is left where it died, its particles stopped, and rejoins it after liveTime.
			WaveParticles wake = GetComponentInChildren<WaveParticles>();
			if (wake)
				wake.Unclip();
			BEObjectPool.Unspawn(gameObject);
		}

		public void PathEnd()
		{
			SceneGame.instance.EnemyPassed(this);
			health.Dead();
			BEObjectPool.Unspawn(gameObject);
		}
	}
}
