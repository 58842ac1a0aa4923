using UnityEngine;

public class PlatformSpawner : MonoBehaviour
{
	public static PlatformSpawner Instance;

	void Awake()
	{
		Instance = this;
	}

	public Vector3 GetParadropPoint(int n, out Vector3 landPoint)
	{
		throw new System.NotImplementedException("issue 7");
	}
}
