// Stand-in for the bl_CameraOrbit camera asset: Reset() puts the camera back where it started.
using UnityEngine;

public class bl_CameraOrbit : MonoBehaviour
{
	Vector3 startPosition;
	Quaternion startRotation;

	void Start()
	{
		startPosition = transform.position;
		startRotation = transform.rotation;
	}

	public void Reset()
	{
		transform.position = startPosition;
		transform.rotation = startRotation;
	}
}
