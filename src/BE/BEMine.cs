/*
 * Flies a lobbed mine along a physics arc, faces it along its velocity, and blows up when it
 * lands, outlives its lifetime or touches an "Enemy" collider. Init sets the launch force and arms
 * the mine, and FixedUpdate adds downward pull while it is live. End is the single exit: it fires
 * the explosion and area damage, hides the visuals, and returns the object to the pool after a
 * delay. Initialized and Live stay false from OnEnable until Init, so a pooled copy does nothing
 * until it is launched.
 */
using UnityEngine;
using System.Collections;

namespace BE
{

	public class BEMine : BEBulletInterface
	{

		float						dist;
		float						fAge;
		Transform					tr;
		bool						Initialized;
		bool						Live;
		ParticleSystem				fxEffect;
        Transform					LastTarget;
        GameObject					root;
		Vector3 TargetPoint;
		Vector3 StartSpeedVector;
		Rigidbody Rigid_B;
		float Gravity;
		/// <summary>
		/// Gravity constant used both in the launch-speed formula and in the per-step downward
		/// force.
		/// </summary>
		float G = 100f;


		#region "Unity Event function"
		void OnEnable()
		{
			tr = transform;

			// Clearing both flags keeps Update and FixedUpdate idle on a reused pool object until
			// Init arms it again.
			Initialized = false;
			Live = false;
			fAge 	= 0;
			this.gameObject.transform.GetChild (0).gameObject.SetActive (true);
			fxEffect.Play ();
		}
		
		void Awake()
		{
			// cache transform
			tr 				= transform;
			fxEffect = GetComponent<ParticleSystem>();
		}
		void Start()
		{
		}

		#endregion

		public override void Init(BEWeapon beWeapon, Transform t, Transform Spawn, Vector3 targetPoint, float Damage, float AOERange)
		{
			damage = Damage;

			// An AOERange of -1 keeps the broadAttackRange already set on the prefab.
			if(AOERange != -1)
			{
				broadAttackRange = AOERange;
			}

			Rigid_B = GetComponent<Rigidbody> ();
			// Clears velocity left over from a previous flight, since the object comes from a
			// pool.
			Rigid_B.velocity = Vector3.zero;
			target = t;

            StartSpeedVector = tr.forward;

			TargetPoint = targetPoint;
			float targetDist = Vector2.Distance(new Vector2(Spawn.position.x, Spawn.position.z), new Vector2(TargetPoint.x, TargetPoint.z));
			float spawnY = Spawn.position.y;
			// Launch speed grows with horizontal distance d and spawn height y: with G = 100, d =
			// 100 and y = 0, this gives 100*100/sqrt(100*100) = 100.
			StartSpeed = targetDist * G / Mathf.Sqrt (G*(targetDist+spawnY));

			Rigid_B.AddForce (StartSpeed * StartSpeedVector);

			fAge = 0;
			Initialized = true;
			Live = true;
		}

		void Update()
		{
			if(!Initialized) return;
			if(!Live) return;

			fAge += Time.deltaTime;

			// Rigid_B is only assigned in Init, and the Initialized guard above keeps this line
			// from running before then.
			this.transform.rotation = Quaternion.LookRotation (Rigid_B.velocity.normalized);

			if( (lifeTimeEnabled && (fAge > lifeTime))
			        || (tr.position.y <= 0))
			{
				End();
			}
		}

		void FixedUpdate() 
		{
			if(!Initialized) return;
			if(!Live) return;

			// Downward pull added on every physics step while the mine is live.
			Rigid_B.AddForce (Vector3.down * G* Time.fixedDeltaTime);
		}

        void End()
        {
			// The flags make End run once, even if a trigger and the ground check both fire in the
			// same frame.
			if(!Live) return;
			if(!Initialized) return;

			Initialized = false;
			Live = false;

            // Spawn explosion on current projectile position.
            GameObject explosionGo = BEObjectPool.Spawn (Explosion, this.transform.position, this.transform.rotation);

			// The mine deals damage only through this area pass; with broadAttackEnabled off, End
			// applies no damage.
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
			// Waits 2.5 s before going back to the pool, which leaves time for the explosion to
			// play.
			StartCoroutine(Unspawn(2.5f, explosionGo));
			this.gameObject.transform.GetChild (0).gameObject.SetActive (false);
			fxEffect.Stop ();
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
			// Damage below 0.01 is treated as none, so OnDamage is not called.
			if(damage < 0.01f)
				return;

			BEHealth health = go.GetComponent<BEHealth>();
			if(health)
				health.OnDamage(damage, -HitDir, damageType);
		}

		void OnTriggerEnter(Collider other)
		{
			if (other.tag == "Enemy") {
				End ();
			}
		}
    }
}
