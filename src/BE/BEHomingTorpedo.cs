/*
 * Runs a pooled torpedo: Init arms it, Update moves it every frame, and End spawns the explosion,
 * deals damage and schedules the return to the pool. Awake caches the particle systems, which
 * OnEnable restarts and End stops. OnEnable also reactivates the first child that End hides, so a
 * reused instance starts visible. The Initialized and Live flags gate Update and let End run once
 * per launch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BE
{
	/// <summary>
	/// Falls under gravity until below WaterY, then speeds up toward speed while steering toward the target.
	/// Explodes when the target is inactive, on timeout, or within hitRange.
	/// </summary>
	public class BEHomingTorpedo : BEBulletInterface
	{
		public float Gravity = 20.0f;
		public float WaterY = 0.2f;

		private float dist;
		private float fAge;
		private Transform tr;
		private ParticleSystem[] trails = new ParticleSystem[0];
		private bool Initialized;
		private bool Live;
		private ParticleSystem fxEffect;
		private Vector3 dir;
		private Transform LastTarget;
		private GameObject root;

		private void OnEnable()
		{
			tr = transform;
			fAge = 0;

			gameObject.transform.GetChild(0).gameObject.SetActive(true);

			if (fxEffect)
			{
				fxEffect.Play();
			}

			foreach (ParticleSystem trail in trails)
			{
				trail.Play();
			}
		}

		private void Awake()
		{
			tr = transform;
			fxEffect = GetComponent<ParticleSystem>();
			trails = GetComponentsInChildren<ParticleSystem>();
		}

		public override void Init(BEWeapon beWeapon, Transform t, Transform Spawn, Vector3 targetPoint, float Damage, float AOERange)
		{
			damage = Damage;

			// A value of -1 keeps the broadAttackRange set on the prefab; any other value replaces
			// it for this shot.
			if (AOERange != -1)
			{
				broadAttackRange = AOERange;
			}

			target = t;
			dir = tr.forward;
			fAge = 0;
			Initialized = true;
			Live = true;
			// Both speeds are reset because a pooled instance keeps the values from its previous
			// flight.
			verticalSpeed = 0;
			UnderWaterSpeed = 0;
		}

		private float verticalSpeed = 0;
		private float UnderWaterSpeed = 0;

		private void Update()
		{
			if (!Initialized) return;
			if (!Live) return;

			fAge += Time.deltaTime;

			if (target)
			{
				// Distance is measured to a point 0.5 above the target's pivot, the same point the
				// steering aims at. Once target is cleared, dist keeps its last value.
				dist = Vector3.Distance(target.position + (new Vector3(0, 0.5f, 0)), tr.position);
				Debug.Log("dist = " + dist);
			}
			else if (root)
			{
				Debug.Log("Rotation!");
				tr.rotation = root.transform.rotation;
			}

			// Above WaterY the torpedo keeps StartSpeed forward while falling faster each frame.
			// With Gravity 20, after 0.5 s it sinks at 10 units per second.
			if (tr.position.y > WaterY)
			{
				verticalSpeed += Time.deltaTime * Gravity;

				tr.position = (tr.position) + tr.forward * StartSpeed * Time.deltaTime -
						 Vector3.up * verticalSpeed * Time.deltaTime;

				// Copying StartSpeed here makes the underwater phase begin at the entry speed
				// rather than at zero.
				UnderWaterSpeed = StartSpeed;
			}
			else
			{
				if (UnderWaterSpeed < speed)
				{
					// Speed rises by 3 units per second each second, so going from 4 to 10 takes 2
					// s; the last step can overshoot speed slightly.
					UnderWaterSpeed += Time.deltaTime * 3;
				}

				// A distMax of zero turns the range limit off. Past the limit the target is
				// dropped and the torpedo runs straight along tr.forward.
				if ((distMax != 0) && (dist > distMax))
				{
					target = null;
				}
				else if (target)
				{
					// turning logic
					Vector3 relativePos = target.position + new Vector3(0, 0.5f, 0) - tr.position;
					relativePos.Normalize();
					Quaternion rotation = Quaternion.LookRotation(relativePos);
					// Slerp by deltaTime times turnSpeed covers only part of the turn each frame,
					// so the heading eases toward the target instead of snapping.
					tr.rotation = Quaternion.Slerp(tr.rotation, rotation, Time.deltaTime * this.turnSpeed);
				}

				tr.position = (tr.position + tr.forward * UnderWaterSpeed * Time.deltaTime);
			}

			// HitCheck uses the last measured dist, so it can still trigger after target has been
			// cleared.
			if ((target && !target.gameObject.activeSelf) || (lifeTimeEnabled && fAge > lifeTime) || (HitCheck && (dist < hitRange)))
			{
				End();                
			}
		}

		private void End()
		{
			if (!(Live && Initialized)) return;

			Initialized = false;
			Live = false;

			Vector3 spawnGo = transform.position;
			// The explosion is placed at height zero directly below the torpedo.
			spawnGo.y = 0;

			GameObject GO = BEObjectPool.Spawn(Explosion, spawnGo, transform.rotation);

			if (broadAttackEnabled)
			{
				// Area damage ignores target and hits every collider in range whose tag equals
				// EnemyTag. The offset is passed as the direction and, scaled by force, as the
				// force.
				Collider[] colliders = Physics.OverlapSphere(tr.position, broadAttackRange);
				foreach (var col in colliders)
				{
					if (col.gameObject.tag == EnemyTag)
						{
							Vector3 relativeHitPos = col.transform.position - tr.position;
							DamageApply(col.gameObject, relativeHitPos, tr.position, relativeHitPos * force);					
						}
				}
			}
			else
			{
				if (target)
				{
					DamageApply(target.gameObject, tr.forward, tr.position, tr.forward);
				}
			}

			// The coroutine waits 2.5 s before returning the instance to the pool; hiding the
			// child and stopping the particles makes the torpedo vanish at once.
			StartCoroutine(Unspawn(2.5f, GO));
			gameObject.transform.GetChild(0).gameObject.SetActive(false);

			if (fxEffect)
			{
				fxEffect.Stop();
			}

			foreach (var tra in trails)
			{
				tra.Stop();
			}
		}

		public IEnumerator Unspawn(float delay, GameObject ExplosionGO)
		{
			if (delay > 0.0001f)
			{
				yield return new WaitForSeconds(delay);
			}

			BEObjectPool.Unspawn(gameObject);


		}

		public override void DamageApply(GameObject go, Vector3 HitDir, Vector3 vPos, Vector3 vForce)
		{
			// Damage below 0.01 counts as none. The hit direction is negated before OnDamage, and
			// only objects with a BEHealth component are affected.
			if (damage < 0.01f)
			{
				return;
			}

			var targetHealth = go.GetComponent<BEHealth>();
			if (targetHealth)
			{
				targetHealth.OnDamage(damage, -HitDir, damageType);
			}
		}
	}
}
