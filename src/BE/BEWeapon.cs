using System.Collections;
using UnityEngine;

namespace BE
{
	// Fires its bullet prefab from the muzzle at goTarget, a volley of burstCount shots every
	// rateOfFire seconds, while firing. A weapon on a turret takes damage and rate from the turret's
	// stats (upgrade bonuses included), any other from its own fields.
	public class BEWeapon : MonoBehaviour
	{
		public GameObject goTarget;
		public bool firing;
		public MovType eAttackable;
		public bool canAttackSubmarines;
		public string EnemyTag = "Enemy";
		public int burstCount = 1;
		public float burstInterval = 0.15f;
		public float damage;
		public float rateOfFire = 1;
		public GameObject Bullet;
		public Transform Muzzle;
		public AudioClip FireSound;

		BETurret turret;
		Vector3 targetPoint;
		float coolTime;

		void Awake()
		{
			turret = GetComponent<BETurret>();
		}

		void Update()
		{
			if (!firing)
				return;
			if (!goTarget || !goTarget.activeInHierarchy)
			{
				StopFire();
				return;
			}
			coolTime -= Time.deltaTime;
			if (coolTime > 0)
				return;
			coolTime = turret ? turret.GetStat(WeaponBuff.Stat.rateOfFire) : rateOfFire;
			StartCoroutine(Volley(goTarget.transform));
		}

		IEnumerator Volley(Transform target)
		{
			for (int i = 0; i < burstCount; i++)
			{
				if (i > 0)
					yield return new WaitForSeconds(burstInterval);
				if (!target.gameObject.activeInHierarchy)
					yield break;
				Fire(target);
			}
		}

		// The bullet leaves the muzzle turned toward the target point on the ground plane, with the
		// muzzle's own pitch (a lobbed mine leaves at 45 degrees, a torpedo level).
		void Fire(Transform target)
		{
			Vector3 dir = targetPoint - Muzzle.position;
			dir.y = 0;
			Quaternion rot = (dir.sqrMagnitude > 0.0001f ? Quaternion.LookRotation(dir) : transform.rotation) * Muzzle.localRotation;
			GameObject go = BEObjectPool.Spawn(Bullet, Muzzle.position, rot);
			go.GetComponent<BEBulletInterface>().Init(this, target, Muzzle, targetPoint, turret ? turret.GetStat(WeaponBuff.Stat.damage) : damage);
			if (FireSound != null)
				BEAudioManager.SoundPlay(FireSound);
		}

		// now: the first volley goes at once instead of after the running cool-down.
		public void StartFire(bool now)
		{
			firing = true;
			if (now)
				coolTime = 0;
		}

		public void StopFire()
		{
			firing = false;
		}

		public void setTargetPoint(Vector3 point)
		{
			targetPoint = point;
		}

		// Submarines only for weapons that can attack them; a Both weapon or a Both unit matches the
		// rest.
		public bool MovTypeMatch(GameObject go)
		{
			MovType type = go.GetComponent<BEHealth>().getMoveType();
			if (type == MovType.Submarine)
				return canAttackSubmarines;
			return eAttackable == MovType.Both || type == MovType.Both || type == eAttackable;
		}
	}
}
