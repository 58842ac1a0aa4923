/*
 * Flies a rocket straight ahead at a fixed speed, then steers it toward its target and detonates
 * on proximity, timeout or reaching the ground. For the first exitTime seconds it flies straight
 * without homing. After that it turns toward the target each frame, or copies root's rotation when
 * it has no target. End is the single exit: it spawns the explosion and sound, applies area or
 * single-target damage, and returns the object to the pool after a delay.
 */
using UnityEngine;
using System.Collections;

namespace BE
{

    public class BERocket : BEBulletInterface
    {
        public float                exitHeight;
        float                       exitTime;
        float                       dist;
        float                       fAge;
        Transform                   tr;
        bool                        Initialized;
        bool                        Live;
		ParticleSystem				fxEffect;
		Vector3 dir;
        Transform                   LastTarget;
        GameObject                  root;

		#region "Unity Event function"
		void OnEnable()
		{
			tr = transform;

			fAge 	= 0;
			this.gameObject.transform.GetChild (0).gameObject.SetActive (true);
			fxEffect.Play ();
		}
		
		void Awake()
		{
			// exitTime is fixed here from speed at Awake: with exitHeight 10 and speed 20, homing
			// starts 0.5 s after launch.
			exitTime = exitHeight/speed;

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

			// An AOERange of -1 keeps the prefab's broadAttackRange.
			if(AOERange != -1)
			{
				broadAttackRange = AOERange;
			}

			target = t;

			dir = tr.forward;

			fAge = 0;
			Initialized = true;
			Live = true;
		}

		void Update()
		{
			if(!Initialized) return;
			if(!Live) return;

			fAge += Time.deltaTime;

            if(fAge < exitTime)
            {
                // Holding dist at 100 during the straight climb keeps the hit test from firing
                // unless hitRange is above 100.
                dist = 100f;
            }
            else 
            {
                if (target)
                {
                    // Aims 0.5 units above the target's pivot, and the hit test below uses this
                    // same point.
                    dist = Vector3.Distance (target.position + new Vector3 (0, 0.5f, 0), tr.position);

                    if(dist > 200f)
                    {
                        // Past 200 units the rocket stops homing; dist keeps this value above 200,
                        // so the proximity hit cannot fire again.
                        target = null;
                    }
                    else 
                    {
                        Vector3 forward = target.position + new Vector3(0, 0.5f, 0) - tr.position;
                        forward.Normalize ();

                        Quaternion targetRotation = Quaternion.LookRotation (forward);

                        // Turns toward the target by a fraction of turnSpeed each frame rather
                        // than snapping, so the rocket curves in.
                        tr.rotation = Quaternion.Slerp (tr.rotation, targetRotation, Time.deltaTime * turnSpeed);
                    }
					
                } 
                else if (root) 
                {
                    Debug.Log("Rotation!");
                    tr.rotation = root.transform.rotation;
                }
            }

			// Moves forward at constant speed in every phase; steering changes only the direction.
			tr.position += tr.forward * speed * Time.deltaTime;

			// Ends on lifetime, proximity to the target (when HitCheck is on), or reaching height
			// 0.
			if((lifeTimeEnabled && (fAge > lifeTime))
           		|| (HitCheck && (dist < hitRange))
				|| tr.position.y <= 0)
			{
				End();
			}
		}

        void End()
        {
			// These guards let End run only once per launch.
			if(!Live) return;
			if(!Initialized) return;

			Initialized = false;
			Live = false;

            // Spawn explosion on current projectile position.
            GameObject explosionGo = BEObjectPool.Spawn (Explosion, this.transform.position, this.transform.rotation);
			if(ExplosionSound != null)
			{
				BEAudioManager.SoundPlay(ExplosionSound);
			}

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
				// Without area damage, only the tracked target is hit, with tr.forward as the hit
				// direction, so OnDamage gets the reversed flight direction.
				if(target != null) 
				{
					DamageApply(target.gameObject, tr.forward, tr.position, tr.forward);
				}
			}
			// Waits 2.5 s before returning to the pool, which leaves the explosion time to play.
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
			// Damage below 0.01 counts as none.
			if(damage < 0.01f)
				return;

			BEHealth health = go.GetComponent<BEHealth>();
			if(health)
				health.OnDamage(damage, -HitDir, damageType);
		}
    }
}
