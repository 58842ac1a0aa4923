/*
 * Runs a beam that stays pinned to its spawn point, faces its target, and adds its weapon's effect
 * to the target enemy once per shot. Init records the owner, target and spawn point. Update ends
 * the beam when the target is beyond 200 units, the owner switches target, the lifetime passes or
 * the target is gone. End and Unspawn remove the added effect before pooling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BE
{
	public class BELaserBullet : BEBulletInterface
	{
		private float dist;
		private float fAge;
		private Transform tr;
		private bool Initialized;
		private bool Live;
		private BEEnemy enemy;
		private Vector3 dir;
		private Vector3 startPos;
		private Transform Spawn;
		private bool hit = false;
		private BEEnemy.UnitEffect effect;

		private void OnEnable()
		{
			tr = transform;
			fAge = 0;
		}

		private void Awake()
		{
			tr = transform;
		}


		public override void Init(BEWeapon beWeapon, Transform t, Transform SpawnPosition, Vector3 targetPoint, float Damage, float aoeRange)
		{
			owner = beWeapon;
			damage = Damage;
			this.target = t;
			// If the target has no BEEnemy, enemy stays null and DamageApply adds nothing.
			this.enemy = t.GetComponent<BEEnemy>();
			this.hit = false;
			this.Spawn = SpawnPosition;
			fAge = 0;
			Initialized = true;
			Live = true;
		}


		private void Update()
		{
			if (!Initialized) return;
			if (!Live) return;

			fAge += Time.deltaTime;

			if (target && Spawn)
			{
				Vector3 path = target.transform.position - Spawn.position;
				// Beyond 200 units the target is dropped, which ends the beam later in the same
				// frame.
				if (path.magnitude < 200.0f) {	
					gameObject.transform.position = Spawn.position;
					gameObject.transform.rotation = Quaternion.LookRotation(path);
					if (target && !hit)
					{
						DamageApply(target.gameObject, tr.forward, tr.position, tr.forward);
						// hit makes the effect apply once per shot, and it tells OnDisable whether
						// there is an effect to remove.
						hit = true;
					}
		  		}
				else
				{
					target = null;
				}
			}

			// A beam on the old target stops as soon as the owning weapon has switched to another
			// target.
			if (target && owner.goTarget && owner.goTarget != target.gameObject)
			{
				End();
				return;
			}

			if ((lifeTimeEnabled && fAge > lifeTime) || !target)
			{
				End();
			}
		}

		private void End()
		{
			if (!(Live && Initialized)) return;

			Initialized = false;
			Live = false;

			// The effect is removed explicitly before the object goes back to the pool.
			OnDisable();
			BEObjectPool.Unspawn(gameObject);
		}

		private void OnDisable()
		{
			if (hit && enemy && effect != null)
			{
				enemy.RemoveEffect(effect);
			}
		}

		public IEnumerator Unspawn(float delay)
		{
			if (delay > 0.0001f)
			{
				yield return new WaitForSeconds(delay);
			}

			OnDisable();
			BEObjectPool.Unspawn(gameObject);

		}

		public override void DamageApply(GameObject go, Vector3 HitDir, Vector3 vPos, Vector3 vForce)
		{
			
            if (enemy)
			{
				BEWeaponEffector effector = owner.GetComponent<BEWeaponEffector>();
				if (effector != null)
				{		
					// The effect takes its type and value from the owner's BEWeaponEffector and
					// its weaponId from the owner's BETurret. The same object is later passed to
					// RemoveEffect.
					effect = new BEEnemy.UnitEffect
					{
						type = effector.effect.type,
						owner = owner.gameObject,
						weaponId = owner.GetComponent<BETurret>().Type,
						value = effector.effect.value
					};
					this.enemy.AddEffect(effect);
				}
			}
		}
    }
}
