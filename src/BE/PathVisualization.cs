using UnityEngine;

namespace BE
{
	public class PathVisualization : MonoBehaviour
	{
		public LineRenderer line;

		// The A* route's line from its first point to its last, raised above the ground as
		// BEPath draws its navmesh corners.
		public void Init(Vector3 start, Vector3 end, BEPath path)
		{
			line.numPositions = 2;
			line.SetPosition(0, start + Vector3.up * 2.0f);
			line.SetPosition(1, end + Vector3.up * 2.0f);
		}
	}
}
