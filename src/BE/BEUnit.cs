/*
 * Drives a combat unit that searches a sphere around itself for enemies, picks one according to
 * its weapon's preferred movement type and the Order setting, turns and moves toward it, and fires
 * its BEWeapon. Update does nothing until Init sets the init flag, and stops once BEHealth reports
 * dead. When there is no target, Update returns the unit to vOrigin if KeepOrigin is set, or
 * otherwise sends it toward the map centre. TargetSet stores the target's move type and category
 * so that CheckTarget can later decide whether to keep it or switch. Awake registers DeadNotifier
 * by name with BEHealth, and that method passes the death on to the owning turret and the current
 * target.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace BE
{
	/// <summary>
	/// Unity adds BEHealth whenever this component is added, so the GetComponent call in Awake has
	/// a component to return.
	/// </summary>
	[RequireComponent( typeof(BEHealth) )]
	public class BEUnit : MonoBehaviour 
	{
		private enum TargetWeight
		{
			light = 0,
			heavy = 1,
		}
		public GameObject goTarget;
		Transform trTarget;
		// -------------------
		[HideInInspector]
		public bool TargetSide;

		/// <summary>
		/// FindRange is the radius of the OverlapSphere search in SelectTarget.
		/// </summary>
		public float FindRange = 5;
		public float AttackRange = 3;
		/// <summary>
		/// Once the unit is closer than FollowRange to its target, Update stops moving; chase steps
		/// are 0.8 of this value.
		/// </summary>
		public float FollowRange = 3;
		// -------------------
		Transform tr;
		BEHealth Health;
		public BEWeapon Weapon;

		public GameObject goSelectMark;
		/// <summary>
		/// MoveTo always resets this list to a single point; Update walks it with WayPointOffset.
		/// </summary>
		List<Vector3> WayPoints = new List<Vector3>();
		Vector3 vMovFinal = Vector3.zero;
		/// <summary>
		/// vMovDir is the normalized direction to the current waypoint, and fMovLength is the
		/// distance still left to cover.
		/// </summary>
		Vector3 vMovDir = Vector3.zero;
		int WayPointOffset;
		float fMovLength;
		bool InMov;
		public Vector3 vOrigin			= new Vector3( -10, 0, 2.5f );
		public bool KeepOrigin;
		public float fOriginRange		= 5;
		[HideInInspector]
		public Transform trParent;
		[HideInInspector]
		public BETurret ownerTurret;

		/// <summary>
		/// When Hover is set and a target exists, Update skips turning along the movement
		/// direction, so only the turn toward the target applies.
		/// </summary>
		public bool Hover;

		bool Selected;

		public float rotateSpeed 	= 5;
		public float moveSpeed 		= 5;
		List<BEHealth> Enemies = new List<BEHealth>();

		public MovType eMovType;

		RaycastHit hitInfo;
		// -------------------
		public Animation          anim; 
		public AnimationClip      aniIdle; 
		public AnimationClip      aniWalk; 
		public AnimationClip      aniAttack; 
		public AnimationClip      aniDead; 

		public AudioClip          audioEngine;
		public AudioClip          audioDead;

		public Animator           m_Animator;
		public GameObject         model;

		bool init;

		/// <summary>
		/// Ranking used by CheckTarget, where a higher index is preferred; for example, a current
		/// Ground target (index 0) gives way to an Air candidate (index 3).
		/// </summary>
		MovType[] movTypeOrder = new MovType[]{ MovType.Ground, MovType.Submarine,MovType.Both, MovType.Air };

		void Awake()
		{
			tr     = transform;
			Health = GetComponent<BEHealth>();
			// BEHealth is given the method name as a string, which ties it to DeadNotifier below.
			Health.DeadNotifier = "DeadNotifier";

			aSource = GetComponent<AudioSource>();
		}

		void Start()
		{
			if( goSelectMark )
				goSelectMark.SetActive( false );
			// The sway tweens only the child model, rocking it about ±15° on z and sliding it
			// between -4 and 4 on local x; tr itself is unaffected.
			model.transform.rotation = Quaternion.Euler(0, 0, -15);
			LeanTween.rotateAroundLocal(model, new Vector3(0, 0, 1), 30, 5).setEase(LeanTweenType.easeInOutCubic).setLoopPingPong();

			model.transform.localPosition = new Vector3(-4, 0, 0);
			LeanTween.moveLocalX(model, 4, 5).setEase(LeanTweenType.easeInOutSine).setLoopPingPong();
		}

		void Update()
		{
			if( Health.dead || !init )
				return;

			if( InMov )
			{
				if( m_Animator )
				{
					m_Animator.SetFloat( "move", 1 );
				}

				// If the remaining distance is shorter than this frame's step, the unit snaps onto
				// the waypoint; for example, with moveSpeed 5 and deltaTime 0.02 the step is 0.1,
				// so 0.07 remaining snaps.
				float fDelta = moveSpeed * Time.deltaTime;
				if( fMovLength < fDelta )
				{
					tr.position = WayPoints[ WayPointOffset++ ];
					if( WayPointOffset >= WayPoints.Count )
					{
						if( Vector3.Distance( vMovFinal, tr.position ) > 0.1f )
							MoveTo( vMovFinal );
						else
						{
							InMov = false;
							SetSelected( false );
						}
					}
					else
						WayPointCalc();
				}
				else
				{
					fMovLength -= fDelta;
					tr.position += vMovDir * fDelta;
				}

				// Leash: when KeepOrigin is set, movement stops once the unit is farther than
				// fOriginRange from trParent.
				if( KeepOrigin )
				{
					if( Vector3.Distance( tr.position, trParent.position ) > fOriginRange )
						InMov = false;
				}

				if( vMovDir.magnitude > 0.01f )
				{
					if( !goTarget || !Hover )
					{
						Quaternion qRot = Quaternion.LookRotation( vMovDir );
						tr.rotation = Quaternion.Slerp( tr.rotation, qRot, rotateSpeed * Time.deltaTime );	
					}
				}

				if( goTarget )
				{
					if( Vector3.Distance( tr.position, trTarget.position ) < FollowRange )
						InMov = false;
				}
			}
			else if( KeepOrigin )
			{
				// While idle with KeepOrigin set and no target, the unit walks back to vOrigin
				// until it is within 0.1.
				float dist = Vector3.Distance( tr.position, vOrigin );
				if( goTarget == null && dist > 0.1f )
					MoveTo( vOrigin );
			}


			// Runs after movement, so the target chosen here drives this frame's aiming and
			// firing.
			CheckTarget();

			if( goTarget )
			{
				Vector3 dirToLook = trTarget.position - tr.position;
				dirToLook.Normalize();
				Vector3 newDir = Vector3.RotateTowards( tr.forward, dirToLook, rotateSpeed * Time.deltaTime, 0.0F );
				newDir.Normalize();
				// Clamping y limits how far the unit pitches up or down toward targets above or
				// below it.
				newDir.y = Mathf.Clamp( newDir.y, -0.2f, 0.2f );
				tr.rotation = Quaternion.LookRotation( newDir );

				// StartFire is issued only when the weapon is not already firing, so it is not
				// restarted every frame.
				if( !Weapon.firing )
				{
					Weapon.goTarget = goTarget;
					Weapon.StartFire(false);
				}
				// Manage Animation
				if( anim && aniAttack )
					anim.Play( aniAttack.name );
						

				// Forcing to behind of Unit
				if( Vector3.Distance( tr.position, trTarget.position ) < FollowRange )
					InMov = false;
				else if( KeepOrigin )
				{
					// With KeepOrigin set, the unit chases only while it is within fOriginRange of
					// trParent; farther out it holds position and keeps shooting.
					if( Vector3.Distance( tr.position, trParent.position ) < fOriginRange )
					{
						Vector3 vPos = tr.position + dirToLook * FollowRange * 0.8f;
						vPos.y = tr.position.y;
						MoveTo( vPos );
					}
				}
				else
				{
					// Each chase step is 0.8 × FollowRange toward the target at the current
					// height; for example, a FollowRange of 3 gives 2.4 units.
					Vector3 vPos = tr.position + dirToLook * FollowRange * 0.8f;
					vPos.y = tr.position.y;
					MoveTo( vPos );
				}

				// The aim point is refreshed every frame so the weapon tracks a moving target.
				Weapon.setTargetPoint( goTarget.transform.position );
			}
			else if( goTarget == null )
			{
				if( Weapon.firing )
					Weapon.StopFire();
				// Manage Animation
				if( anim && aniIdle )
					anim.Play( aniIdle.name );

				// With no target and no origin to keep, the move to the map centre at the unit's
				// own height is reissued every frame, resetting the waypoints each time.
				if( !KeepOrigin )
					MoveTo(MapBorder.Instance.Center+ Vector3.up*tr.position.y);
			}
			// The engine loop starts when sound is enabled and the game is unpaused, and stops
			// when sound is disabled or timeScale falls below 0.01.
			if(aSource && audioEngine && SoundManager.Instance )
			{
				if( SoundManager.Instance.SoundEnabled && Time.timeScale > 0.01f && !aSource.isPlaying )
				{
					aSource.Play();
				}
				else if( !SoundManager.Instance.SoundEnabled || Time.timeScale < 0.01f)
				{
					if( aSource.isPlaying )
					{
						aSource.Stop();
					}
				}
			}
		}

		/// <summary>
		/// Discards any path in progress and replaces it with a straight move to pos; it also
		/// switches the animation to idle.
		/// </summary>
		public void MoveTo( Vector3 pos )
		{
			vMovFinal = pos;
			InMov = true;

			WayPointOffset = 0;
			WayPoints.Clear();
			WayPoints.Add( pos );

			WayPointCalc();

			// Manage Animation
			if( anim && aniIdle )
				anim.Play( aniIdle.name );
		}
		/// <summary>
		/// Requires WayPointOffset to be a valid index into WayPoints; it recomputes the direction
		/// and remaining length from the current position.
		/// </summary>
		public void WayPointCalc()
		{
			vMovDir = WayPoints[WayPointOffset] - tr.position;
			vMovDir.Normalize();

			fMovLength = Vector3.Distance( WayPoints[WayPointOffset], tr.position );
		}
		// --------------------------------------------------------------------------------
		public void SetSelected( bool Value )
		{
			Selected = Value;
			if( goSelectMark )
				goSelectMark.SetActive( Selected );
		}

		/// <summary>
		/// Changing the origin also drops the current target and stops firing.
		/// </summary>
		public void SetOrigin( bool Use, Vector3 _Origin, float fRange )
		{
			KeepOrigin = Use;
			vOrigin = _Origin;
			fOriginRange = fRange;

			TargetReset();
		}

		protected virtual void  CheckTarget()
		{
			// When there is no target, or the target has been deactivated, a fresh one is
			// selected; if none is found, an inactive old target is cleared.
			if( !goTarget|| !goTarget.activeSelf )
			{
					BEHealth e = SelectTarget();

					if( e )
						TargetSet( e );
					else
					{
						if( goTarget )
						{
							if( !goTarget.activeSelf )
								TargetReset();
						}
						return;
					}
			}
			else
			{
				// The current target is kept when it already has the weapon's preferred move type
				// (Air or Submarine) and its category equals Order; weapons with neither
				// preference check only the category.
				if( Weapon.eAttackable == MovType.Both  || Weapon.eAttackable == MovType.Air)
				{
					if( currentTargetMove == MovType.Air  && currentTargetWeight == Order)
					{
						return;
					}
				}else if( Weapon.canAttackSubmarines  )
				{
					if( currentTargetMove == MovType.Submarine  && currentTargetWeight == Order)
					{
						return;
					}
				}else if( currentTargetWeight == Order  )
				{
					return;
				}

				BEHealth enemy = SelectTarget();
				if( enemy )
				{
					// Under Farest, the unit switches only when the current target's GetFarFromEnd
					// exceeds the candidate's by more than 20%; for example, 13 against 10
					// switches, but 12 against 10 does not.
					if(Order == TargetOrder.Farest)
					{
						if( goTarget.GetComponent< BEPathFollower > ().GetFarFromEnd() > enemy.GetComponent< BEPathFollower > ().GetFarFromEnd() * 1.2 )
						{
							TargetSet( enemy );
						}					

					}else if( ExtensionMethods.FindIndex( movTypeOrder, x => x ==  (enemy.getMoveType() )) > ExtensionMethods.FindIndex(  movTypeOrder, x => x == currentTargetMove ))
					{						
						TargetSet( enemy );
					}else if(ExtensionMethods.FindIndex( movTypeOrder, x => x == (enemy.getMoveType()) ) == ExtensionMethods.FindIndex(  movTypeOrder, x => x == currentTargetMove)
						&& currentTargetWeight!= Order  && enemy.categoty == Order)
					{
						// When both have the same rank, the unit switches only if the current
						// category misses Order and the candidate's category matches it.
						TargetSet( enemy );
					}
				}
			}
		}
		/// <summary>
		/// Collects every collider in FindRange that carries the weapon's enemy tag and matches its
		/// move type. It narrows the list to Submarine or Air enemies when the weapon prefers them,
		/// falling back to the full list when none are found, and then picks by Order. If Order is
		/// none of the three handled values, the first enemy collected is returned.
		/// </summary>
		protected virtual BEHealth SelectTarget()
		{
			Enemies.Clear();
			EnemiesFilterTypeList = new List<BEHealth>();
			Collider[] overlapResult = Physics.OverlapSphere( tr.position, FindRange);
			foreach( Collider hit in overlapResult )
			{
				if( hit.gameObject.tag == Weapon.EnemyTag && Weapon.MovTypeMatch(hit.gameObject))
				{
					
							Enemies.Add( hit.gameObject.GetComponent< BEHealth >() );
				}
			}


			if( Enemies.Count != 0 )
			{
				BEHealth enemyHealth = Enemies[0];
				if(Weapon.canAttackSubmarines )
				{
					
					for( int i=0; i< Enemies.Count; i++)
					{
						if( Enemies[i].getMoveType() == MovType.Submarine  )
						{
							EnemiesFilterTypeList.Add( Enemies[i] );
						}
					}
					
					if(EnemiesFilterTypeList.Count == 0)
					{
						// This assigns the same list instance, not a copy, so Enemies and the
						// filtered list are one object until the next call.
						EnemiesFilterTypeList = Enemies;
					}
				}else if(Weapon.eAttackable == MovType.Both  || Weapon.eAttackable == MovType.Air)
				{
					for( int i=0; i< Enemies.Count; i++)
					{
						if( Enemies[i].getMoveType() == MovType.Air  )
						{
							EnemiesFilterTypeList.Add( Enemies[i] );
						}
					}
					
					if(EnemiesFilterTypeList.Count == 0)
					{
						EnemiesFilterTypeList = Enemies;
					}
					
				}else {					
					EnemiesFilterTypeList = Enemies;
				}
				
				if(EnemiesFilterTypeList.Count == 0)
				{
					return null;
				}
								
				if(Order == TargetOrder.Farest)
				{
					enemyHealth = getFarest( EnemiesFilterTypeList );
					
				}else if (Order == TargetOrder.Weakest)
				{
					enemyHealth = getWeakest( EnemiesFilterTypeList );
					
				}else if(Order == TargetOrder.Strongest)
				{
					enemyHealth = getStrongest( EnemiesFilterTypeList );					
				}				

				if( enemyHealth != null )
				{
					return enemyHealth;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the entry with the smallest GetFarFromEnd. The list must be non-empty and every
		/// entry needs a BEPathFollower.
		/// </summary>
		private BEHealth getFarest(List<BEHealth> EnemyHealthList)
		{
			BEHealth farestEnemy = EnemyHealthList[0];
			float minDistance = EnemyHealthList[0].GetComponent< BEPathFollower > ().GetFarFromEnd();
			for( int i=1; i< EnemyHealthList.Count; i++)
			{	
				float farFromEnd = EnemyHealthList[i].GetComponent< BEPathFollower > ().GetFarFromEnd();
				if( farFromEnd < minDistance )
				{
					minDistance = farFromEnd;
					farestEnemy = EnemyHealthList[i];
				}
			}			
			
			return farestEnemy;
		}
		/// <summary>
		/// On ties the earlier entry wins, because only a strictly lower health value replaces it.
		/// </summary>
		private BEHealth getWeakest(List<BEHealth> EnemyHealthList)
		{
			BEHealth weakestEnemy = EnemyHealthList[0];
			float minHealth = EnemyHealthList[0].health;
			for( int i=1; i< EnemyHealthList.Count; i++)
			{	
				if( EnemyHealthList[i].health < minHealth )
				{
					minHealth = EnemyHealthList[i].health;
					weakestEnemy = EnemyHealthList[i];
				}
			}			

			return weakestEnemy;
		}
		/// <summary>
		/// On ties the earlier entry wins, because only a strictly higher health value replaces it.
		/// </summary>
		private BEHealth getStrongest(List<BEHealth> EnemyHealthList)
		{
			//find most highest health				
			BEHealth strongestEnemy = EnemyHealthList[0];
			float maxHealth = EnemyHealthList[0].health;
			for( int i=1; i< EnemyHealthList.Count; i++)
			{	
				if( EnemyHealthList[i].health > maxHealth )
				{
					maxHealth = EnemyHealthList[i].health;
					strongestEnemy = EnemyHealthList[i];
				}
			}			
			
			return strongestEnemy;
		}
				
		// -------------------
		private MovType currentTargetMove;
		/// <summary>
		/// Holds the target's categoty value so CheckTarget can compare it with Order.
		/// </summary>
		private TargetOrder currentTargetWeight;

		/// <summary>
		/// The weapon is pointed at the new target as well; the stored move type and category feed
		/// CheckTarget's keep-or-switch rules.
		/// </summary>
		public void TargetSet( BEHealth health )
		{
			goTarget = health.gameObject;
			trTarget = goTarget.transform;

			Weapon.goTarget = health.gameObject;
			// Clear
			TargetSide = false;
			currentTargetMove = health.getMoveType();
			currentTargetWeight = health.categoty;
		}

		/// <summary>
		/// Clears every reference to the target and stops the weapon if it is firing.
		/// </summary>
		public void TargetReset()
		{
			goTarget = null;
			trTarget = null;
			TargetSide = false;

			if( Weapon.firing )
				Weapon.StopFire();
		}

		// -----------------
		public TargetOrder Order;
		List<BEHealth> EnemiesFilterTypeList;
		// -------------------
		public void DeadNotifier()
		{
			// Tells the owning turret that this unit is gone, and sends ObjectDestroyed to the
			// target so it can drop this unit as its own target.
			if( ownerTurret != null )
				ownerTurret.UnitDestroyed( this );

			if( goTarget != null )
				goTarget.SendMessage( "ObjectDestroyed", gameObject );

			//sound
			BEAudioManager.SoundPlay( audioDead );

			// Manage Dead Animation
			if( aniDead )
			{
				if( m_Animator )
				{
					m_Animator.SetBool( "dead", true );
				}
				// Health.Dead is delayed by the length of the death clip so the clip can play
				// first.
				StartCoroutine( DeadApply( aniDead.length ) );
			}
			else
			{
				if( m_Animator )
				{
					m_Animator.SetBool( "dead", false );
				}
				Health.Dead();
			}
		}
		IEnumerator  DeadApply( float fPeriod )
		{
			yield return new WaitForSeconds( fPeriod );

			Health.Dead();
		}

		/// <summary>
		/// Receiving end of the ObjectDestroyed message; the target is reset only when it is the
		/// object that died.
		/// </summary>
		public void ObjectDestroyed( GameObject go )
		{
			if( goTarget == go )
				TargetReset();
		}
		// -------------------

		AudioSource aSource;

		/// <summary>
		/// Must be called before Update does anything, because it sets init; it also clears any
		/// target left over from before.
		/// </summary>
		public void Init()
		{
			TargetReset();

			init = true;
			// Manage Animation
			if( GetComponent<Animation>() && aniIdle )
				GetComponent<Animation>().Play( aniIdle.name );
			
			if(aSource && audioEngine && SoundManager.Instance && SoundManager.Instance.SoundEnabled )
			{
				aSource.Stop();
				// The engine clip is set to loop so that Update only needs to start or stop it.
				aSource.loop = true;
				aSource.clip = audioEngine;
				aSource.Play();
			}
		}
	}
}
