using UnityEngine;

// Spawns its prefab (an explosion) where the object stands, as its owner destroys it.
public class OnDestroySpawn : MonoBehaviour
{
	public GameObject prefab;

	public void Destroy()
	{
		Instantiate(prefab, transform.position, transform.rotation);
	}
}
