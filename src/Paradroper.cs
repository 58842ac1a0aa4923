/*
 * Flies to a drop point taken from PlatformSpawner, then drops up to spawnMax pooled enemies on a
 * parabolic path, one every cooldown seconds. Setup and the spawn counters reset on each enable.
 * OnArrive, the arrival callback, starts the spawn timer.
 */
using UnityEngine;
using BE;

public class Paradroper : MonoBehaviour {

	public BEEnemy spawn;
	public float cooldown = 5;
	public int spawnMax = 3;

	private float lastSpawn;
	private int spawns;
	private bool arrive;

	private Vector3 landPoint;
	private BEPath landPath;

	private bool init = false;

	void Update ()
	{
		// Setup runs once, on the first Update after each enable.
		if (!init) {
			var pf = GetComponent<BEPathFollower> ();
			Vector3 dropPoint = PlatformSpawner.Instance.GetParadropPoint (5, out landPoint);
			// Keeps the flight altitude and uses only the drop point's x and z.
			dropPoint = new Vector3 (dropPoint.x, transform.position.y, dropPoint.z);
			pf.MoveTo (dropPoint, OnArrive, 1);	
			init = true;
		}

		// With cooldown 5 and spawnMax 3, drops happen about 5, 10 and 15 s after arrival, then
		// stop.
		if (arrive && cooldown > 0 && Time.time - lastSpawn > cooldown)
		{
			lastSpawn = Time.time;
			Spawn ();
			spawns++;
			if (spawns >= spawnMax)
				arrive = false;
		}
	}

	private void OnArrive ()
	{
		Debug.LogError ("WAAAAH!");
		// Restarting the timer here holds the first drop back a full cooldown after arrival.
		lastSpawn = Time.time;
		arrive = true;
	}

	private void OnEnable()
	{
		arrive = false;
		// A copy spawned again from the pool sets out and drops anew.
		init = false;
		spawns = 0;
	}

	private void Spawn()
	{
		if (GetComponent<BEPathFollower>().DespawnMoveFlag) return;
		Transform t = transform;
		GameObject go = BEObjectPool.Spawn (spawn.gameObject, t.parent, Vector3.zero, Quaternion.identity);
		BEEnemy obj = go.GetComponent<BEEnemy> ();
		SceneGame.instance.EnemyAdd (obj);
		obj.Init ();
		go.name = "Enemy" + (spawn.DatabaseID + 1) + "-MobSpawned";
		go.transform.position = t.position;
		// The dropped mob faces this object's right side.
		go.transform.rotation = Quaternion.LookRotation (t.right);
		go.GetComponent<BEPathFollower> ().MoveParabolic ();
	}
}
