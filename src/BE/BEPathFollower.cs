using System;
using System.Collections.Generic;
using UnityEngine;

namespace BE
{
    /// <summary>
    /// <para>
    /// A Class to follow a spline path created by the BEPath.cs class.
    /// </para>
    /// <seealso cref="BEPath.cs"/>
    /// </summary>
    public class BEPathFollower : MonoBehaviour
    {
        /// <summary>
        /// Seconds a despawning unit keeps moving forward before EndNotifier is sent.
        /// </summary>
        public const float despawnTime = 5f;
        Transform tr;
        //Follow Settings
        public bool DespawnMoveFlag { get; private set; }
        
        /// <summary>
        /// Sent to this object with SendMessage when the despawn time runs out; an empty string
        /// sends nothing. Unity logs an error if no component here has a method of that name.
        /// </summary>
        [HideInInspector]
        public string EndNotifier = string.Empty;        //The function name to send a message to when the follower is finished along the spline
        int subPathID;
        private UnityEngine.AI.NavMeshAgent agent;
        private Seeker seeker;
        private AIPath aiPath;

        
        float OutOfMapTimer = 0f;

        #region Spline follow params
        /// <summary>
        /// How fast the BEFollower will rotate to match orientation Y-Rotation.
        /// </summary>
        public float rotateSpeed = 5;
        /// <summary>
        /// How fast the BEFollower will move along the path.
        /// </summary>
        public float moveSpeed = 5;
        float moveSpeedMultiflier = 1f;
        /// <summary>
        /// Index of the control point the unit is heading to. It starts at 1 because Init places
        /// the unit on point 0.
        /// </summary>
        int waypointID = 1;
        List<Vector3> subPath = new List<Vector3>();
        /// <summary>
        /// Offset along the Y-Height it will follow the spline.
        /// </summary>
        public float height;

        /// <summary>
        /// Path to follow.
        /// </summary>
        public BEPath Path;
        /// <summary>
        /// Pause / Resume Spline Follow.
        /// </summary>
        public bool Enabled;
        #endregion
        Vector3 moveOffset = Vector3.zero;
        float moveOffsetRange = 0.3f;
        /// <summary>
        /// The unit's position on the route itself. The transform adds moveOffset and height on
        /// top, so steps are measured from here.
        /// </summary>
        Vector3 posByPath = Vector3.zero;


        /// <summary>
        /// Once the history holds more than 100 positions, this is the average velocity over about
        /// the last 100 frames, assuming steady frame times; before that, the path speed along the
        /// facing.
        /// </summary>
        public Vector3 getDistanceDelta()
        {
            if (positionHistory.Count > 100)
            {
                return (transform.position - positionHistory[positionCount - 100]) / (Time.deltaTime * 100f);
            }
            return transform.forward * moveSpeed * moveSpeedMultiflier;
        }

        float DistanceOffset;
        void Awake()
        {
            tr = transform;
        }
        void Start()
        {
            positionHistory.Clear();
        }
        float TimerD;
        bool SlowFlag;
        Vector3 oldPosition;
        float DefaultMoveSpeed;
        /// <summary>
        /// Delay function. Can be used to slow the speed of a BEFollower based on a coefficient.
        /// </summary>
        /// <param name="SlowCoef">Coefficient to multiple moveSpeed by to slow by.</param>
        /// <returns>Returns true if moveSpeed is modified or false if it was not modified.</returns>
        public bool setSlow(float SlowCoef)
        {
            // A slow applies only once, until ReturnDefaultMoveSpeed or UpdateMoveSpeedMult clears
            // the flag; later calls return false. Only the A* follower's speed changes, and true
            // is returned even when there is none.
            if (!SlowFlag)
            {
                SlowFlag = true;
                if (aiPath != null)
                {
                    aiPath.speed = this.moveSpeed * SlowCoef;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Initialize a spline path. Should be called after instantiate or spawn is called on each entity.
        /// </summary>
        /// <param name="p">The path to follow.</param>
        /// <param name="Offset">Offset handed to the pathfinding follower.</param>
        public void Init(BEPath p, float Offset)
        {
            // Clears the despawn state so the same instance can be started on a route again.
            OutOfMapTimer = 0f;
            DespawnMoveFlag = false;
            Path = p;
            // tr is set in Awake, so Init must run after Awake.
            tr.position = Path.GetStart().position;
            posByPath = Path.GetStart().position;
            waypointID = 1;
            subPath = Path.GetSubPath(waypointID);
            subPathID = 0;
            moveOffset = Vector3.zero; // default value
            if(p.method == BEPath.Method.waypoint)
            {
                if (moveOffsetRange > 0.001f)
                {
                    // A random offset within 0.3 on x and z, applied in Move rotated by the unit's
                    // facing, so units on one path spread out.
                    moveOffset.x = UnityEngine.Random.Range(-moveOffsetRange, moveOffsetRange);
                    moveOffset.z = UnityEngine.Random.Range(-moveOffsetRange, moveOffsetRange);
                }
                Enabled = true;
            }
            else if(p.method == BEPath.Method.navmesh)
            {
                // Navmesh and A* units skip Move because Enabled is false. They head for the last
                // control point and ignore the points and the curve in between.
                Enabled = false;
                agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
                if (agent == null)
                {
                    // Radius 2 is set only on an agent this call creates; an existing agent keeps
                    // its own settings.
                    agent = this.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
                    agent.radius = 2;
                }
                agent.speed = moveSpeed * 3; // straight is better and more fast
                agent.angularSpeed = rotateSpeed * 10; // to instant correction
                agent.SetDestination(p.Points[p.Points.Count-1].position);
            }
            else if (p.method == BEPath.Method.astar)
            {
                Enabled = false;
                aiPath = GetComponent<AIPath>();
                // seeker is never cleared, so repeated Init on one instance adds these components
                // once. AIPathStorm is stored in aiPath and cast back in GetFarFromEnd.
                if (seeker == null)
                {
                    seeker = this.gameObject.AddComponent<Seeker>();
                    aiPath = this.gameObject.AddComponent<AIPathStorm>();
                    aiPath.speed = moveSpeed;
                    aiPath.turningSpeed = rotateSpeed/2;
                    aiPath.endReachedDistance = 1;
                    aiPath.pickNextWaypointDist = 5;
                    
                    Pathfinding.SimpleSmoothModifier smoothMod = this.gameObject.AddComponent<Pathfinding.SimpleSmoothModifier>();
                    smoothMod.maxSegmentLength = 3;
                }
                aiPath.canMove = true;
                // Only the last point is the target, and Offset is passed through as given.
                aiPath.target = p.Points[p.Points.Count - 1];
                aiPath.offset = Offset;
            }
        }

        public void OnDisable()
        {
            
        }

        public float GetFarFromEnd()
        {
            // The units differ by mode. A* returns a distance; otherwise this is the count of
            // control points still ahead, e.g. 2 with 5 points and waypointID 3. Compare values
            // only between units on the same method.
            if (aiPath)
            {
                return ((AIPathStorm)aiPath).GetDistanceLeft();
            }
            if (!Path)
            {
                return 0f;
            }
            return Path.Points.Count - waypointID;
        }

        public Vector3 getLookDirectionOnStart()
        {
            // Valid only after Init. Points from the path start toward the first sampled target.
            Vector3 targetPos = subPath[subPathID];    //Get target point
            Vector3 targetRot = (targetPos - posByPath).normalized;   //Calculate direction vector
            return targetRot;
        }
        /// <summary>
        /// Spline Follow Movement function. Should be called each frame.
        /// </summary>
        /// <param name="fMoveDistance">The amount if distance to move along the spline.</param>
        public void Move(float fMoveDistance)
        {

            if (Path == null) return;
            // The distance is spent across as many sampled targets as it reaches in one frame, so
            // fast units do not cut past corners. Remainders under 0.001 are dropped.
            while (fMoveDistance > 0.001f)
            {
                Vector3 targetPos = subPath[subPathID];    //Get target point
                float targetDistance = Vector3.Distance(targetPos, posByPath);     //Calculate target distance
                float l = 0;             //Calculate distance to move

                if (targetDistance < fMoveDistance)
                {
                    l = targetDistance; 
                    // l already holds the distance to the reached target and targetPos is kept, so
                    // the step still lands on that target after the index moves on.
                    if (++subPathID >= subPath.Count)
                    {
                        waypointID++;
                        if (waypointID >= Path.GetPointCount())
                        {
                            // Any distance left over at the end of the route is discarded.
                            MoveEnd();
                            return;
                        }
                        else
                        {
                            subPath = Path.GetSubPath(waypointID);
                            subPathID = 0;
                        }
                    }
                }
                else
                {
                    l = fMoveDistance;
                }
                fMoveDistance -= l;

                Vector3 targetRot = (targetPos - posByPath).normalized;   //Calculate direction vector

                if (targetRot.magnitude > 0.01f)
                {
                    Quaternion newRotation = Quaternion.LookRotation(targetRot);    //Create new rotation
                    // Facing turns gradually while the position steps along the exact direction,
                    // so the unit stays on the route even when its facing lags.
                    tr.rotation = Quaternion.Slerp(tr.rotation, newRotation, rotateSpeed * Time.deltaTime); //Set new rotation on orientation         
                    posByPath = posByPath + targetRot * l;     //Calculate new position   
                    tr.position = posByPath + tr.rotation * moveOffset + new Vector3(0, height, 0);   //Set new position on orientation  
                }
            }
        }
        /// <summary>
        /// Update the speed of the spline movement.
        /// </summary>
        /// <param name="mult"></param>
        public void UpdateMoveSpeedMult(float mult)
        {
            // Resetting to moveSpeed first keeps multipliers from compounding, and it also clears
            // an active slow. Only the A* follower's speed is affected.
            ReturnDefaultMoveSpeed();
            if (aiPath != null)
            {
                aiPath.speed *= mult;
            }

            return;
        }

        public void ReturnDefaultMoveSpeed()
        {
            
            SlowFlag = false;

            if (aiPath != null)
            {
                aiPath.speed = this.moveSpeed;
            }
        }

        // Direct move
        bool directMove = false;
        Vector3 targetPoint;
        Action onEndDirectMove;
        float directSpeed;
        float directStartSpeed;
        float breaktime = 2f;
        Vector3 moveVector;

        List<Vector3> positionHistory  = new List<Vector3>();
        int positionCount = 0;

        private void Update()
        {
            // Keeps a per-frame position history for getDistanceDelta. Past 202 entries the oldest
            // 100 are dropped, so once filled it holds 103 to 202 entries.
            positionCount++;
            positionHistory.Add(transform.position);
            if(positionCount >202)
            {
                positionHistory.RemoveRange(0, 100);
                positionCount -= 100;
            }

            if (!DespawnMoveFlag)
            {
                if (Enabled)
                {
                    float distanceThisFrame = moveSpeed * moveSpeedMultiflier * Time.deltaTime;
                    Move(distanceThisFrame);
                }
                else if (agent != null)
                {
                    // A navmesh route ends only once the path is computed and complete, the agent
                    // is within stopping distance, and it has no path or has stopped.
                    if (!agent.pathPending)
                    {
                        if (agent.pathStatus == UnityEngine.AI.NavMeshPathStatus.PathComplete)
                        {
                            if (agent.remainingDistance <= agent.stoppingDistance)
                            {
                                if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
                                {
                                    MoveEnd();
                                }
                            }
                        }
                    }
                }

                // directMove
                if (directMove)
                {
                    // A direct move takes precedence over a drop in the same frame.
                    DirectMove();
                }
                else if (directParabolicMove)
                {
                    ParabolicMove();
                }
            }
            else
            {
                float distanceThisFrame = moveSpeed * Time.deltaTime;
                // The multiplier is left out whenever an A* seeker exists.
                if (seeker == null)
                {
                    distanceThisFrame *= moveSpeedMultiflier;                    
                }
                MoveOutOfMap(distanceThisFrame);
            }
        }

        public void MoveTo(Vector3 pos, Action onEnd, float speedMod = 1f)
        {
            // Spline following stays off after the move. The direction is fixed here and never
            // re-aimed, and onEnd runs when the move ends (see DirectMove), so it must not be null.
            // Like Init, it clears the despawn state, so a pooled copy can be sent off again.
            OutOfMapTimer = 0f;
            DespawnMoveFlag = false;
            directMove = true;
            targetPoint = pos;
            Enabled = false;
            moveVector = (pos - tr.position).normalized;
            onEndDirectMove = onEnd;
            // Starts at twice moveSpeed, scaled by speedMod.
            directSpeed = directStartSpeed = moveSpeed * 2f * speedMod;
        }

        bool directParabolicMove;
        float directVerticalSpeed;

        /// <summary>
        /// Some drop logic.
        /// </summary>
        public void MoveParabolic()
        {
            directParabolicMove = true;
            Enabled = false;
            directStartSpeed = 10;
        }

        void DirectMove()
        {
            // Braking starts at the distance a linear stop from directStartSpeed to 0 over
            // breaktime covers. Example: moveSpeed 5 and speedMod 1 give 10 units/s and a 10-unit
            // braking range, shedding 5 units/s each second. The move ends within 0.1 units of
            // the target, or where braking has shed all the speed.
            float breakRange = directStartSpeed * breaktime / 2f;

            if (Vector3.Distance(tr.position, targetPoint) > breakRange)
            {
                tr.position += moveVector * Time.deltaTime * directStartSpeed;
            }
            else if (Vector3.Distance(tr.position, targetPoint) > 0.1 && directSpeed > 0)
            {
                directSpeed = Math.Max(0, directSpeed - Time.deltaTime * directStartSpeed / breaktime);
                tr.position += moveVector * Time.deltaTime * directSpeed;
            }
            else
            {
                directMove = false;
                
                onEndDirectMove();
            }
        }

        void ParabolicMove()
        {
            // The unit moves forward at 10 units/s while its falling speed grows by 10 units/s
            // each second. y = 0 counts as the ground and ends the drop.
            int gravitate = 10;
            directVerticalSpeed += Time.deltaTime * gravitate;
            // check ground
            if (tr.position.y > 0)
            {
                tr.position += tr.forward * directStartSpeed * Time.deltaTime - Vector3.up * directVerticalSpeed * Time.deltaTime;
            }
            else
            {
                directParabolicMove = false;
            }
        }

        void MoveOutOfMap(float fMoveDistance)
        {
            // The message is sent on every frame after despawnTime, not once, because this branch
            // keeps running while DespawnMoveFlag is set.
            OutOfMapTimer += Time.deltaTime;
            Vector3 newPos = tr.position;
            newPos += tr.forward * fMoveDistance;
            tr.position = newPos;
            if (OutOfMapTimer > despawnTime)
            {
                Enabled = false;
                if(!string.Equals(EndNotifier, string.Empty))
                {
                    this.gameObject.SendMessage(EndNotifier);
                }
                
            }
        }

        public void AstarMoveEnd()
        {
            MoveEnd();
        }

        /// <summary>
        /// Loop takes precedence over TransferToPath. Only a path with neither sends the unit off
        /// the map.
        /// </summary>
        void MoveEnd()
        {
            if (Path)
            {
                if (Path.Loop)
                {
                    // With LoopPoint 0 and Loop set, GetSubPath(0) is the closing curve from the
                    // last point back to the first.
                    waypointID = Path.GetLoopPoint();
                    subPath = Path.GetSubPath(waypointID);
                    subPathID = 0;
                }
                else if (Path.TransferToPath != null)
                {
                    // transfer
                    waypointID = Path.TransferToPoint;
                    // waypointID was set just above as an index on the new path. posByPath is
                    // kept, so the unit heads from where it stands onto that path.
                    Path = Path.TransferToPath;
                    subPath = Path.GetSubPath(waypointID);
                    subPathID = 0;
                }
                else
                {
                    // Stop
                    MoveToDispawnPoint();                  
                }
            }
            else
            {
                MoveToDispawnPoint();
                
            }
            
        }
        float LimitTimerD = 2;

        private void MoveToDispawnPoint()
        {
            // From the next frame, Update only drives the unit forward out of the map. Stopping
            // the A* follower keeps it from steering against that.
            DespawnMoveFlag = true;
            AIPathStorm ai = GetComponent<AIPathStorm>();
            if (ai != null)
            {
                ai.canMove = false;
            }
        }
    }
}
