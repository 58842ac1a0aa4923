/*
 * Publishes the last awakened border's Center point through the static Instance.
 */
using UnityEngine;

public class MapBorder : MonoBehaviour
{
	public static MapBorder Instance;

	public Vector3 Center;

	void Awake()
	{
		Instance = this;
	}
}
