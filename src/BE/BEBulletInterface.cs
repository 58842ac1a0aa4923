/*
 * Base class for pooled projectiles. It holds prefab-tuned settings, the damage value set by Init
 * or setDamage, and an owner weapon that subclasses may fill. Subclasses supply Init to launch a
 * shot and DamageApply to deliver the hit.
 */
using UnityEngine;

namespace BE
{
	public abstract class BEBulletInterface : MonoBehaviour
	{
		public abstract void Init(BEWeapon beWeapon, Transform t, Transform Spaw, Vector3 TargetPoint, float Damage, float AOERange = -1.0f);
		public BulletType bulletType;
		public DamageType damageType;
		public Transform target;

		protected float damage;		
		public float force;
		public float hitRange;
		public bool broadAttackEnabled;
		public float broadAttackRange;
		public float speed;
		public float turnSpeed;
		public float lifeTime;
		public bool lifeTimeEnabled;
		public float distMax;		
		public string EnemyTag;
		public bool HitCheck;
		public float[] MultiplierList;

		public float StartSpeed;

		public GameObject Explosion;
		public AudioClip ExplosionSound;

		protected BEWeapon owner;		

		public float getDamageMulti(int UpgradeLevel)
		{
			// UpgradeLevel indexes MultiplierList directly, so it must be between zero and the
			// list length minus one, or the access throws.
			return MultiplierList[UpgradeLevel];
		}

		public abstract void DamageApply(GameObject go, Vector3 HitDir, Vector3 vPos, Vector3 vForce);

		public void setDamage(float Damage)
		{
			damage = Damage;
		}
	}
}
