using UnityEngine;

namespace BE
{
	// Holds the prefab of the line that A* paths draw (PathVisualization).
	public class PathVisualizationDefault : MonoBehaviour
	{
		public static PathVisualizationDefault Instance;

		public GameObject go;

		void Awake()
		{
			Instance = this;
		}
	}
}
