using UnityEngine;
using System.Collections.Generic;
namespace BE
{
    /// <summary>
    /// Build writes its strip into the MeshFilter, and Update scrolls the renderer's first
    /// material.
    /// </summary>
    [RequireComponent(typeof(MeshRenderer))]
    [RequireComponent(typeof(MeshFilter))]
    /// <summary>
    /// <para>
    /// A Class for creating spline paths for Unity.
    /// </para>
    ///  * This class can be used to create a spline and return Points to follow that path.
    ///  * This path can have its Points controlled by Unity Transforms.
    ///  * The path can Loop or be created as a Linear Path.
    ///  * The points can Loop back to a specified Point.
    ///  * The points of the Path can be returned in Local or World formats.
    ///  * A mesh can be automatically created to represent the Path.
    ///  
    ///  * The class includes helper functions for working with paths.
    /// <seealso cref="BEPathFollower.cs"/>
    /// </summary>
    [System.Serializable]
    public class BEPath : MonoBehaviour
    {
        /// <summary>
        /// Read by the follower only when Loop is false. On reaching the end it continues on this
        /// path.
        /// </summary>
        public BEPath TransferToPath;
        /// <summary>
        /// A point index on TransferToPath. The unit walks from where it stands onto the leg that
        /// ends at that point.
        /// </summary>
        public int TransferToPoint;
        /// <summary>
        /// A list of Transforms to be used as Points for the path.
        /// </summary>
        public List<Transform> Points = new List<Transform>();
        /// <summary>
        /// An Enum to be used to determine the type of path.<br/>
        /// 
        /// *Liner<br/>
        /// *CatmulRom
        /// </summary>
        public SplineMode splineMode;
        /// <summary>
        /// The number of segments used to calculate the CatmulRom path.
        /// </summary>
        public int Sample = 20;
        /// <summary>
        /// Toggles Path Looping.
        /// </summary>
        public bool Loop;
        /// <summary>
        /// Will cause the Path to go back to specified Point when at the end of the Path.
        /// </summary>
        public int LoopPoint;
        /// <summary>
        /// Sets the width of the Path mesh.
        /// </summary>
        public float Width = 0.5f;
        /// <summary>
        /// Sets the height of the Path mesh.
        /// </summary>
        public float Height = 0.2f;
        /// <summary>
        /// Kept between Build calls so a rebuild reuses one mesh instead of creating another.
        /// </summary>
        Mesh _mesh;
        MeshRenderer _renderer;
        public bool showGizmo = true;
        public Color gizmoColor = Color.yellow;
        public bool UVScrollEnabled = false;
        Vector2 uvOffset = Vector2.zero;
        public float UVScrollSpeed = 4;
        /// <summary>
        /// Waypoint units walk the sampled curve. Navmesh and astar units only steer toward the
        /// last point.
        /// </summary>
        public Method method;
        public PathVisualization visLine { get; private set; } // Visual line for path
        public int visibleFromWave = 0; // Visibility mark
        public UnityEngine.AI.NavMeshPath path; // Path
        /// <summary>
        /// Called on start of script being called.
        /// </summary>
        void Start()
        {
            //Init graphics
            path = new UnityEngine.AI.NavMeshPath();
            // Only A* paths get a visual line, drawn from the first to the last point, so Points
            // must not be empty here.
            if (method == Method.astar)
            {
                visLine = GameObject.Instantiate(PathVisualizationDefault.Instance.go, transform).GetComponent<PathVisualization>();
                visLine.Init(Points[0].position, Points[Points.Count - 1].position, this);
            }
        }
        void Update()
        {
            if (UVScrollEnabled && GetComponent<Renderer>() != null)
            {
                // Build maps distance along the route to V, so scrolling V moves the texture along
                // the route at UVScrollSpeed per second.
                uvOffset -= new Vector2(0.0f, UVScrollSpeed) * Time.deltaTime;
                GetComponent<Renderer>().materials[0].SetTextureOffset("_MainTex", uvOffset);
            }
        }
        /// <summary>
        /// Insert a point at ID.
        /// 
        /// </summary>
        /// <param name="ID">Point Number to insert new point.</param>
        public void InsertPoint(int ID)
        {
            if (Application.isPlaying) return;
            GameObject tmp = new GameObject();
            tmp.AddComponent<BEPathPoint>();
            tmp.transform.parent = this.gameObject.transform;

            // Inserting first makes Points[ID - 1] and Points[ID + 1] the new point's neighbours.
            // For ID above 0 this needs ID below the old count.
            Points.Insert(ID, tmp.transform);
            Vector3 tmp_pos = Vector3.zero;
            if (ID == 0)
            {
                if (Points.Count > 2)
                {
                    // At the front, the old first point is now Points[1]. The new point extends
                    // past it, away from the old second point, by a tenth of their gap. Example:
                    // old first at (0,0,0) and old second at (10,0,0) give (-1,0,0).
                    tmp_pos = Points[1].position + (Points[1].position - Points[2].position) * 0.1f;
                }
                else
                {
                    // With no second point to extrapolate from, the path object's own position is
                    // used.
                    tmp_pos = transform.position;
                }
            }
            else
            {
                // Otherwise the new point goes midway between its neighbours.
                tmp_pos = (Points[ID - 1].position + Points[ID + 1].position) * 0.50f;
            }
            tmp.transform.position = tmp_pos;

            RenamePoints();

            ((BEPathPoint)tmp.GetComponent("BEPathPoint")).Init();
        }
        /// <summary>
        /// Removes Point at specified ID Number.
        /// </summary>
        /// <param name="ID">Point Number to remove. Will not remove Point if Number of Points is 2.</param>
        /// <returns>Returns 1 if successful or 0 if it fails.</returns>
        public int RemovePoint(int ID)
        {
            if (Application.isPlaying) return 0;
            // Two points is the floor here. The parameterless overload keeps four.
            if (Points.Count <= 2) return 0;
            // Object.Destroy is not allowed in edit mode, hence DestroyImmediate. The object is
            // destroyed while the list still holds its transform.
            DestroyImmediate(Points[ID].gameObject);
            Points.RemoveAt(ID);
            RenamePoints();
            return 1;
        }
        /// <summary>
        /// Add a new point to the end of the Path.<br/>
        /// Automatically places the new Point.
        /// </summary>
        public void AddPoint()
        {
            if (Points.Count == 0)
            {
                // An empty path gets four points, the minimum Build and CatmullRom accept, one
                // unit apart on local X from -1 to 2. When points already exist, only the names
                // are refreshed.
                for (int i = 0; i < 4; i++)
                {
                    GameObject tmp = new GameObject();
                    tmp.AddComponent<BEPathPoint>();
                    tmp.transform.parent = this.gameObject.transform;
                    tmp.transform.localPosition = new Vector3(-1 + i * 1.0f, 0, 0);
                    Points.Add(tmp.transform);
                    ((BEPathPoint)tmp.GetComponent("BEPathPoint")).Init();
                }
            }
            RenamePoints();
        }
        /// <summary>
        /// Removes last Point.<br/>
        /// Will not remove Point if Number of Points is 4.
        /// </summary>
        public void RemovePoint()
        {
            // Keeps the four-point minimum that Build needs.
            if (Points.Count <= 4) return;
            RemovePoint(Points.Count - 1);
        }
        /// <summary>
        /// Rename Points to update list number in name.<br/>
        /// Useful after removing or inserting a new Point.
        /// </summary>
        public void RenamePoints()
        {
            // Walking backwards and moving each point to the front leaves the children in list
            // order, Point0001 first. The four-digit padding keeps alphabetical order equal to
            // list order up to 9999 points.
            for (int i = Points.Count - 1; i >= 0; i--)
            {
                Points[i].gameObject.name = "Point" + (i + 1).ToString("0000");
                Points[i].SetAsFirstSibling();
            }
        }
        /// <summary>
        /// Finds the intersection point of two lines.<br/>
        /// Treats lines as infinite, does not have endpoints.<br/>
        /// Points are returned by reference and also as a boolean check.
        /// </summary>
        /// <param name="intersection">
        /// Stores the point of intersection as a Vector3 and returns it.
        /// </param>
        /// <param name="linePoint1">Start of first line.</param>
        /// <param name="lineVec1">Vector of first line.</param>
        /// <param name="linePoint2">Start of second line.</param>
        /// <param name="lineVec2">Vector of second line.</param>
        /// <returns>Returns intersection point and bool if there is an intersection point.</returns>
        public static bool LineLineIntersection(out Vector3 intersection, Vector3 linePoint1,
            Vector3 lineVec1, Vector3 linePoint2, Vector3 lineVec2)
        {
            intersection = Vector3.zero;

            Vector3 lineVec3 = linePoint2 - linePoint1;
            Vector3 crossVec1and2 = Vector3.Cross(lineVec1, lineVec2);
            Vector3 crossVec3and2 = Vector3.Cross(lineVec3, lineVec2);

            // The scalar triple product is zero only when both lines lie in one plane. Skew lines
            // return false with intersection left at zero, within a 0.00001 tolerance.
            float planarFactor = Vector3.Dot(lineVec3, crossVec1and2);

            if (planarFactor >= 0.00001f || planarFactor <= -0.00001f)
            {
                return false;
            }

            float s = Vector3.Dot(crossVec3and2, crossVec1and2)
                      / crossVec1and2.sqrMagnitude;

            intersection = linePoint1 + (lineVec1 * s);
            return true;
        }
        /// <summary>
        /// Builds the mesh for the Path.
        /// </summary>
        public void Build()
        {
            // With fewer than four points the existing mesh is left as it is.
            if (Points.Count < 4)
            {
                return;
            }

            if (_mesh == null)
            {
                _mesh = new Mesh();
                _mesh.name = "SplineMesh";
            }

            List<Vector3> pos = new List<Vector3>();
            for (int i = 0; i < Points.Count; i++)
            {
                // Local positions put the mesh in this object's space. That matches only for
                // points parented directly to this transform, as InsertPoint and AddPoint do.
                pos.Add(Points[i].localPosition);
            }
            if (Loop)
            {
                // Repeating the loop point at the end builds the closing segment back to it.
                pos.Add(Points[LoopPoint].localPosition);
            }

            List<Vector3> path = new List<Vector3>();
            if (splineMode == SplineMode.CatmulRom)
            {
                CatmullRom(pos, path, Sample);
            }
            else
            {
                for (int i = 0; i < pos.Count; i++)
                {
                    path.Add(pos[i]);
                }
            }

            Vector3 up = Vector3.up;
            Vector3 f = Vector3.zero;
            Vector3 prev_f = Vector3.zero;
            Vector3 avg = Vector3.zero;
            Vector3 right;

            // There are two vertices per path point, and a mesh uses 16-bit indices by default, so
            // at most 65535 vertices. With Catmull-Rom the path has (entries - 1) * Sample + 1
            // points. Example: 4 points and Sample 20 give 61 path points and 122 vertices.
            int vertexCount = path.Count * 2;

            if (vertexCount > ushort.MaxValue)
            {
                Debug.LogWarning("BEPath will have too many vertices. Lower the sample settings");
                return;
            }

            Vector3[] vertices = new Vector3[vertexCount];
            for (int i = 0; i < path.Count; i++)
            {
                if (i != path.Count - 1)
                {
                    f = path[i + 1] - path[i];
                    f.Normalize();
                    if (i == 0)
                    {
                        prev_f = f;
                    }
                    // At inner points the sides follow the average of the incoming and outgoing
                    // directions, so the strip turns along the bisector. The first point has no
                    // incoming segment and uses the outgoing one twice.
                    avg = f + prev_f;
                    avg.Normalize();
                }
                else
                {
                    // The last point has no outgoing segment and uses the incoming one.
                    f = path[i] - path[i - 1];
                    f.Normalize();
                    avg = f;
                }
                // Crossing with world up keeps the sides horizontal. Width is the distance to each
                // edge, so the strip is 2 * Width wide.
                right = Vector3.Cross(up, avg);
                right.Normalize();

                if (i == 0)
                {
                    vertices[2 * i] = path[i] + right * Width;
                    vertices[2 * i + 1] = path[i] - right * Width;
                }
                else
                {
                    Vector3 Rtop = Vector3.Cross(up, f);
                    Vector3 result = Vector3.zero;
                    // Each edge vertex is where the incoming segment's offset edge meets the
                    // bisector line through the point. This mitre keeps each edge parallel to its
                    // segment at turns.
                    LineLineIntersection(out result, (path[i] + Rtop * Width), f, path[i], right);
                    vertices[2 * i] = result;
                    LineLineIntersection(out result, (path[i] - Rtop * Width), f, path[i], -right);
                    vertices[2 * i + 1] = result;
                }
                prev_f = f;
            }
            //Fix vertices to Join continous loop
            if (Loop && LoopPoint == 0)
            {
                // When the loop closes on point 0, the first and last path points coincide.
                // Averaging their vertex pairs closes the seam.
                Vector3 t = (vertices[0] + vertices[vertexCount - 2]) * 0.5f;
                vertices[0] = vertices[vertexCount - 2] = t;
                t = (vertices[1] + vertices[vertexCount - 1]) * 0.5f;
                vertices[1] = vertices[vertexCount - 1] = t;
            }
            //normals
            Vector3[] normals = new Vector3[vertexCount];
            for (int i = 0; i < vertexCount; i++)
            {
                // The strip lies flat, so every normal points up.
                normals[i] = new Vector3(0, 1, 0);
            }

            //UVs
            Vector2[] uvs = new Vector2[vertexCount];
            float length = 0;
            for (int i = 0; i < path.Count; i++)
            {
                if (i != 0)
                {
                    // V grows with distance travelled, so Height sets how often the texture
                    // repeats along the route, not any mesh size. Example: a 2-unit segment with
                    // Height 0.2 advances V by 4. U is 1 on one edge and 0 on the other.
                    length += Vector3.Distance(path[i], path[i - 1]) * Height * 10.0f;
                }
                uvs[2 * i] = new Vector2(1, length);
                uvs[2 * i + 1] = new Vector2(0, length);
            }

            //Triangles
            int triCount = (path.Count - 1) * 6;
            int j = 0;
            int[] tris = new int[triCount];
            for (int i = 0; i < path.Count - 1; i++)
            {
                // This makes two triangles per segment between vertex pairs i and i + 1. Keep the
                // index order: reversing it flips the faces, and culling would hide the strip.
                tris[6 * j] = 2 * i;
                tris[6 * j + 1] = 2 * i + 1;
                tris[6 * j + 2] = 2 * (i + 1);

                tris[6 * j + 3] = 2 * (i + 1);
                tris[6 * j + 4] = 2 * i + 1;
                tris[6 * j + 5] = 2 * (i + 1) + 1;
                j++;
            }
            //Create Mesh
            _mesh.Clear();
            // Clearing first lets the new vertex array be smaller than what the old triangles
            // referenced, which Unity otherwise reports as an error.
            _mesh.vertices = vertices;
            _mesh.normals = normals;
            _mesh.uv = uvs;
            _mesh.triangles = tris;

            // Culling uses the bounds, so they must follow the new vertices.
            _mesh.RecalculateBounds();
            //Assign Mesh
            MeshFilter filter = gameObject.GetComponent<MeshFilter>();
            if (filter == null)
            {
                filter = gameObject.AddComponent<MeshFilter>();
            }
            // sharedMesh assigns this mesh itself rather than a per-filter copy.
            filter.sharedMesh = _mesh;
        }
        /// <summary>
        /// Creates a path using the CatmullRom Algorithm.
        /// </summary>
        /// <param name="inPos">List of Points as Vector3.</param>
        /// <param name="outPos">List of Points generated.</param>
        /// <param name="samples">Number of Samples to calculate for path.</param>
        /// <returns>Returns true if path is generated and false if not.</returns>
        public bool CatmullRom(List<Vector3> inPos, List<Vector3> outPos, int samples)
        {
            // inPos follows Build's layout: with Loop set on this object, the last entry repeats
            // the loop point. With fewer than four entries outPos is left unchanged.
            if (inPos.Count < 4)
            {
                return false;
            }

            for (int i = 0; i < inPos.Count - 1; i++)
            {
                int p0 = i - 1;
                int p1 = i;
                int p2 = i + 1;
                int p3 = i + 2;

                // Missing neighbours are replaced. Without Loop the end point stands in. With Loop
                // the first segment takes inPos[Count - 2], the last real point before the
                // repeated loop point, as its predecessor, and the last segment takes the point
                // after the loop point as its successor.
                if (p0 < 0) p0 = Loop ? inPos.Count - 2 : 0;
                if (p2 > inPos.Count - 1) p2 = Loop ? LoopPoint + p2 - (inPos.Count - 1) : inPos.Count - 1;
                if (p3 > inPos.Count - 1) p3 = Loop ? LoopPoint + p3 - (inPos.Count - 1) : inPos.Count - 1;
                // Each segment adds samples points at t = 0, 1/samples, and so on, leaving out t =
                // 1, which is the next segment's first point. The final input is appended once
                // after the loop. Example: 5 entries and 20 samples give 4 * 20 + 1 = 81 points.
                for (int j = 0; j < samples; j++)
                {
                    outPos.Add(PointOnCurve(inPos[p0], inPos[p1], inPos[p2], inPos[p3], (1.0f / samples) * j));
                }
            }
            outPos.Add(inPos[inPos.Count - 1]);
            return true;
        }
        /// <summary>
        /// Calculates point along a path using the CatmullRom.
        /// </summary>
        /// <param name="p0">Point one as Vector3.</param>
        /// <param name="p1">Point two as Vector3.</param>
        /// <param name="p2">Point three as Vector3.</param>
        /// <param name="p3">Point four a Vector3.</param>
        /// <param name="t">Percentage along path to get Point.</param>
        /// <returns>Returns a Vector3 for the point.</returns>
        public Vector3 PointOnCurve(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            Vector3 vec = new Vector3();
            // These are uniform Catmull-Rom weights and they sum to 1 for every t. At t = 0 only
            // b1 is 1, and at t = 1 only b2 is 1, so the curve passes through p1 and p2 while p0
            // and p3 only shape the tangents. At t = 0.5 the weights are -0.0625, 0.5625, 0.5625
            // and -0.0625.
            float b0 = ((-t + 2) * t - 1) * t * 0.5f;
            float b1 = (((3 * t - 5) * t) * t + 2) * 0.5f;
            float b2 = ((-3 * t + 4) * t + 1) * t * 0.5f;
            float b3 = ((t - 1) * t) * t * 0.5f;

            vec.x = p0.x * b0 + p1.x * b1 + p2.x * b2 + p3.x * b3;
            vec.y = p0.y * b0 + p1.y * b1 + p2.y * b2 + p3.y * b3;
            vec.z = p0.z * b0 + p1.z * b1 + p2.z * b2 + p3.z * b3;

            return vec;
        }
        void OnDrawGizmos()
        {
            Gizmos.color = gizmoColor;
            if (!showGizmo) return;
            if (Points.Count < 2) return;
            for (int i = 0; i < Points.Count; i++)
            {
                Gizmos.DrawSphere(Points[i].position, 0.1f);
            }
            List<Vector3> pos = new List<Vector3>();
            pos.Add(Points[0].position);

            // The gizmo is built in world space from GetSubPath, the same data followers walk.
            for (int i = 1; i < Points.Count; i++)
            {
                List<Vector3> sp = GetSubPath(i);
                for (int j = 0; j < sp.Count; j++)
                    pos.Add(sp[j]);
            }

            for (int i = 1; i < pos.Count; i++)
            {
                Gizmos.DrawLine(pos[i - 1], pos[i]);
            }
        }

        /// <summary>
        /// Generates a path and returns Vector3 points as a List.
        /// </summary>
        /// <param name="ID">The Point ID to generate the path up to.</param>
        /// <returns>Returns generated path as a List of Vector3 points.</returns>
        public List<Vector3> GetSubPath(int ID)
        {
            // Returns the leg that ends at Points[ID], in world space and without its start point.
            // In CatmulRom mode that is Sample - 1 curve points plus Points[ID]; in Line mode it
            // is just Points[ID]. ID 1 is the first leg. With Loop set, ID 0 gives the closing
            // curve from the last point back to the first.
            List<Vector3> subPath = new List<Vector3>();
            if (splineMode == SplineMode.Line)
            {
                subPath.Add(Points[ID].position);
            }
            else if (splineMode == SplineMode.CatmulRom)
            {
                int p0 = ID - 2;
                int p1 = ID - 1;
                int p2 = ID;
                int p3 = ID + 1;
                if (p0 < 0) p0 = Loop ? Points.Count + p0 : 0;
                if (p1 < 0) p1 = Loop ? Points.Count - 1 : 0;
                // With Loop set, the first leg's predecessor is the last point, as in Build. For
                // the last point, the following neighbour becomes LoopPoint, so the curve bends
                // toward the loop.
                if (p2 > Points.Count - 1) p2 = Loop ? LoopPoint + p2 - (Points.Count - 1) : Points.Count - 1;
                if (p3 > Points.Count - 1) p3 = Loop ? LoopPoint + p2 - (Points.Count - 1) : Points.Count - 1;
                for (int j = 1; j < Sample; j++)
                {
                    subPath.Add(PointOnCurve(Points[p0].position, Points[p1].position, Points[p2].position, Points[p3].position, (1.0f / Sample) * j));
                }
                subPath.Add(Points[ID].position);
            }
            return subPath;
        }
        /// <summary>
        /// Returns the number of Points as an integer.
        /// </summary>
        /// <returns>Returns Number of Points in List.</returns>
        public int GetPointCount()
        {
            return Points.Count;
        }
        /// <summary>
        /// Returns the Transform of the Path Start.
        /// </summary>
        /// <returns>Returns Transform of first Point.</returns>
        public Transform GetStart()
        {
            return Points[0];
        }
        /// <summary>
        /// Returns the Transform of the Path End.
        /// </summary>
        /// <returns>Returns Transform of last Point.</returns>
        public Transform GetEnd()
        {
            return Points[Points.Count - 1];
        }
        /// <summary>
        /// Returns the Point ID of the Loop.
        /// </summary>
        /// <returns>Returns the Point ID integer where the path will loop back.</returns>
        public int GetLoopPoint()
        {
            return LoopPoint;
        }
        void DrawPathNavmesh()
        {
            LineRenderer line = visLine.line;
            // Green marks a complete navmesh path; red marks a partial or invalid one.
            if (path.status == UnityEngine.AI.NavMeshPathStatus.PathComplete)
            {
                line.material.color = Color.green;
            }
            else
            {
                line.material.color = Color.red;
            }
            var debugPath = path;

            line.numPositions = debugPath.corners.Length;

            for (int i = 0; i < debugPath.corners.Length; i++)
            {
                // Corners are raised two units so the line draws above the ground.
                line.SetPosition(i, debugPath.corners[i] + Vector3.up * 2.0f);
            }
        }
        public enum SplineMode
        {
            Line,
            CatmulRom
        }
        public enum Method
        {
            waypoint,
            navmesh,
            astar
        }
    }
}
