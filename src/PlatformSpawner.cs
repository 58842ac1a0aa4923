using UnityEngine;

public class PlatformSpawner : MonoBehaviour
{
	public static PlatformSpawner Instance;

	// The drop zones on the map.
	public Transform[] points;

	void Awake()
	{
		Instance = this;
	}

	// A drop zone at random is the land point; the drop point lies n units west of it, as the units
	// keep flying on while they fall.
	public Vector3 GetParadropPoint(int n, out Vector3 landPoint)
	{
		landPoint = points[Random.Range(0, points.Length)].position;
		return landPoint - Vector3.right * n;
	}
}
