/*
 * Runs a torpedo in two phases: a falling drop onto the water, then a level run under the surface.
 * Above WaterY it moves forward at StartSpeed while falling faster each frame. On the first frame
 * at or below WaterY its pitch is cleared. After that it speeds up toward speed along its
 * horizontal heading. It ends only when its lifetime expires or it touches a collider tagged
 * EnemyTag. End then explodes at water level and applies area or single-target damage before the
 * delayed return to the pool.
 */
using UnityEngine;
using System.Collections;

namespace BE
{
    public class BETorpedo : BEBulletInterface
	{

		float						dist;
		float						fAge;
		Transform					tr;
		bool						Initialized;
		bool						Live;
		Transform					LastTarget;
		GameObject					root;

		ParticleSystem[] 			trails = new ParticleSystem[0];
		ParticleSystem				fxEffect;
		Vector3 TargetPoint;
		float verticalSpeed;
		float UnderWaterSpeed;
		bool landed;
		public float Gravity = 20f;
		/// <summary>
		/// Height at which the torpedo counts as having entered the water.
		/// </summary>
		public float WaterY = 0.2f;

		#region "Unity Event function"
		void OnEnable()
		{
			tr = transform;

			fAge = 0;
			this.gameObject.transform.GetChild (0).gameObject.SetActive (true);
			// The root object may have no ParticleSystem, so fxEffect can be null.
			if (fxEffect) {
				fxEffect.Play ();
			}
			foreach(ParticleSystem particle in trails)
			{
				particle.Play();
			}
		}
		
		void Awake()
		{
			// cache transform
			tr 				= transform;

			fxEffect = GetComponent<ParticleSystem>();
            // GetComponentsInChildren also returns a ParticleSystem on this object itself, not
            // only those on its children.
            trails = GetComponentsInChildren<ParticleSystem>();
		}
		void Start()
		{
		}

		#endregion

		public override void Init(BEWeapon beWeapon, Transform t, Transform Spawn, Vector3 targetPoint, float Damage, float AOERange)
		{
			damage = Damage;

			if(AOERange != -1)
			{
				broadAttackRange = AOERange;
			}

			target = t;

			// Init reads target.position, so t must not be null.
			TargetPoint = target.position;
			fAge = 0;
			Initialized = true;
			Live = true;

			// These resets start each pooled launch in the airborne phase from zero fall speed.
			verticalSpeed = 0;
			UnderWaterSpeed = 0;
			landed = false;
		}

		void Update()
		{
			if(!Initialized) return;
			if(!Live) return;

			fAge += Time.deltaTime;


			if (tr.position.y > WaterY) {
				// Fall speed grows linearly: with Gravity 20, it reaches 10 units/s after 0.5 s.
				verticalSpeed += Time.deltaTime * Gravity;
				tr.position += tr.forward * (StartSpeed) * Time.deltaTime - Vector3.up * verticalSpeed * Time.deltaTime; 
				UnderWaterSpeed = StartSpeed;
			} else if (!landed) {
				landed = true;

				Vector3 euler = tr.rotation.eulerAngles;
				// Keeps yaw and roll but clears pitch, so the underwater run stays level; the
				// torpedo does not move on this frame.
				tr.rotation = Quaternion.Euler (new Vector3 (0, euler.y, euler.z));
			} else {
				if (UnderWaterSpeed < speed) {
					// Gains 3 units/s per second until it reaches speed, and may pass it by one
					// frame's step.
					UnderWaterSpeed += (Time.deltaTime * 3f);
				}
				// Flattening forward stops any leftover tilt from changing the depth.
				Vector3 UnderWateFoward = new Vector3 (tr.forward.x, 0, tr.forward.z);
				tr.position += UnderWateFoward * UnderWaterSpeed * Time.deltaTime;
			}


			if (lifeTimeEnabled && (fAge > lifeTime))
            {
                End();
            }
		}

        void End()
        {
			if(!Live) return;
			if(!Initialized) return;

			Initialized = false;
			Live = false;

            // Spawn explosion on current projectile position.
			Vector3 pos = transform.position;
			// The explosion is placed at height 0 rather than at the torpedo's depth.
			pos.y = 0.0f;
			GameObject explosionGo = BEObjectPool.Spawn (Explosion, pos, this.transform.rotation);

			if(broadAttackEnabled)
			{
				Collider[] cols = Physics.OverlapSphere(tr.position, broadAttackRange);
				
				foreach(Collider c in cols)
				{
					if(c.gameObject.tag != EnemyTag)
						continue;
					
					Vector3 forceDir = c.transform.position - tr.position;
					
					DamageApply(c.gameObject, forceDir, tr.position, forceDir * force);
				}
			}
			else 
			{
				if(target != null) 
				{
					DamageApply(target.gameObject, tr.forward, tr.position, tr.forward);
				}
			}

			StartCoroutine(Unspawn(2.5f, explosionGo));

			this.gameObject.transform.GetChild (0).gameObject.SetActive (false);
			if (fxEffect) {
				fxEffect.Stop ();
			}
			foreach(ParticleSystem particle in trails)
			{
				particle.Stop();
			}

        }

		public IEnumerator Unspawn (float delay, GameObject ExplosionGO)
		{
			if(delay > 0.0001f)
			{
				yield return new WaitForSeconds(delay);
			}

			BEObjectPool.Unspawn(this.gameObject);
		}
		
		public override void DamageApply(GameObject go, Vector3 HitDir, Vector3 vPos, Vector3 vForce)
		{
			if(damage < 0.01f)
				return;

			BEHealth health = go.GetComponent<BEHealth>();
			if(health)
				health.OnDamage(damage, -HitDir, damageType);
		}

		void OnTriggerEnter(Collider other)
		{
			if (other.tag == EnemyTag) {
				// Setting the collider as target means the non-area branch of End damages the unit
				// that was actually hit.
				target = other.transform;
				End ();
			}
		}
    }
}
