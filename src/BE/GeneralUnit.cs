/*
 * Links a player unit's health, turret, voice and animation. Each frame the turret's current
 * target is copied in through TargetSet, which also tells that enemy to target this unit. When
 * BEHealth reports death through DeadNotifier, the unit stops its turret, weapon and movement and
 * plays its death animation, then lets BEHealth finish after the clip's length. Init brings a unit
 * back to life.
 */
using UnityEngine;
using System.Collections;

namespace BE
{

    [RequireComponent(typeof(BEHealth))]
    public class GeneralUnit : MonoBehaviour 
    {
        [HideInInspector]
        public GameObject           goTarget;
        Transform                   trTarget;
        [HideInInspector]
        BEHealth                    Health;
        public GameObject			goSelectMark;

		[HideInInspector]
        public BETurret             turret;

		bool						Selected;

        public MovType eMovType;
        public Animator m_Animator;

		[HideInInspector]
		public Transform trParent;


		public AnimationClip aniDead;
		public AudioClip audioDead;

		public AudioClip[] SelectVoice;
		public AudioClip[] CommandVoice;
		bool DeadStatus;
		AudioSource Voice;
        #region "Unity Event function"
        void Awake()
		{
            Health = GetComponent<BEHealth>();
            // Gives BEHealth the name of this class's DeadNotifier method.
            Health.DeadNotifier = "DeadNotifier";
		}

		void OnEnable()
		{
			// A pooled unit that is enabled again starts alive.
			DeadStatus = false;
		}

		// Use this for initialization
		void Start () 
		{
			turret = GetComponent<BETurret>();
			Voice = GetComponentInChildren<AudioSource> ();
			goSelectMark.SetActive (false);
		}
		
		// Update is called once per frame
		void Update () 
		{
			// Runs every frame while the turret has a target, so the enemy is told about this unit
			// on every frame.
			if (turret.getGoTarget () != null) {
				TargetSet (turret.getGoTarget ());
			}
		}
		#endregion

		#region "Weapon function"	
		public void stopFireAnimation ()
		{
			m_Animator.SetBool("fire", false);
		}
		#endregion

		public void SetSelected(bool Value)
		{
			Selected = Value;
			goSelectMark.SetActive(Selected);
			if (SelectVoice.Length > 0) {
				// Random.Range(0,100) returns 0–99, and 0–50 passes, so about 51 of every 100
				// selections play a voice.
				if (Selected && SoundManager.Instance.SoundEnabled && Random.Range (0, 100) <= 50) {
					int rnd = Random.Range (0, SelectVoice.Length);
					// A voice line already playing is never cut off; the new one is skipped.
					if (!Voice.isPlaying) {
						Voice.loop = false;
						Voice.clip = SelectVoice [rnd];
						Voice.Play ();
					}
				}
			}
		}

		public void playCommandVoice()
		{
			if (SoundManager.Instance.SoundEnabled == false)
				return;
			// CommandVoice must hold at least one clip, because index 0 is read even when the
			// array is empty.
			int rnd = Random.Range (0, CommandVoice.Length);
			if (!Voice.isPlaying) {
				Voice.loop = false;
				Voice.clip = CommandVoice [rnd];
				Voice.Play ();
			}
		}

        public bool getDeadStatus() { return DeadStatus; }
        
        public void TargetSet(GameObject go)
        {            
            goTarget = go;
            trTarget = goTarget.transform;

            // go must carry a BEEnemy, because the call below uses it without a null check.
            BEEnemy enemy = goTarget.GetComponent<BEEnemy>();
            
            enemy.TargetSet(this.gameObject);
        }
        
		public void DeadNotifier()
        {
			DeadStatus = true;
			turret.setGeneralDead (false);
			m_Animator.SetBool ("dead",true);
			GetComponent<BEWeapon> ().StopFire ();
			GetComponent<GeneralController> ().StopMove ();
			BEAudioManager.SoundPlay (audioDead);
			// Health.Dead waits for the full death clip, so the animation finishes before BEHealth
			// finishes the death.
			StartCoroutine (DeadApply (aniDead.length));
        }

		IEnumerator DeadApply(float fPeriod)
		{
			yield return new WaitForSeconds (fPeriod);
			Health.Dead ();
		}

		public void Init()
		{
			// Resets health and turns the component back on before the turret is switched back on.
			Health.Reset ();
			Health.enabled = true;
			turret.setGeneralActive (true);
		}
    }
}
