/*
 * Spawns pooled enemies from this object every cooldown seconds, and also when OnDead runs if
 * onDeath is set. Ground mobs join this object's path at its start, at the spawner's pose. Air
 * mobs appear at helicopterSpawnPoint, rise 5 units, then fly to 10 units above the path's end.
 */
using UnityEngine;
using BE;

public class MobSpawner : MonoBehaviour {

	public BEEnemy spawn;
	public Transform helicopterSpawnPoint;
	public float cooldown = 5;
	public bool onDeath;

	private float lastSpawn;

	void OnEnable () {
		// The first timed spawn comes a full cooldown after enabling.
		lastSpawn = Time.time;
	}

	// Update is called once per frame
	void Update ()
	{
		// A cooldown of 0 or less turns off timed spawns.
		if (cooldown > 0 && Time.time - lastSpawn > cooldown)
		{
			lastSpawn = Time.time;
			Spawn ();
		}
	}

	private void Spawn()
	{
		// No spawning once this object's own follower is moving to despawn.
		if (GetComponent<BEPathFollower>().DespawnMoveFlag) return;
		Transform t = transform;
		GameObject go = BEObjectPool.Spawn (spawn.gameObject, t.parent, Vector3.zero, Quaternion.identity);
		// With DatabaseID 2 the name becomes "Enemy3-MobSpawned".
		go.name = "Enemy" + (spawn.DatabaseID + 1) + "-MobSpawned";
		BEEnemy obj = go.GetComponent<BEEnemy> ();
		SceneGame.instance.EnemyAdd (obj);

		if (obj.eMovType != MovType.Air) {
			obj.Init (GetComponent<BEPathFollower> ().Path, 0, 0);
			go.transform.position = t.position;
			go.transform.rotation = t.rotation;
		} else {
			obj.Init ();
			var myPF = GetComponent<BEPathFollower> ();
			var mobPF = obj.GetComponent<BEPathFollower> ();

			go.transform.position = helicopterSpawnPoint.position;
			go.transform.rotation = Quaternion.LookRotation (myPF.Path.GetEnd().position - go.transform.position);

			Vector3 approach = go.transform.position + Vector3.up * 5;
			// Chained moves: the second leg starts only when the climb finishes, and AstarMoveEnd
			// is called when it arrives.
			mobPF.MoveTo (approach, () => {
				mobPF.MoveTo (myPF.Path.GetEnd().position + Vector3.up * 10, mobPF.AstarMoveEnd, 1);
			}, 0.7f);
		}
	}

	private void OnDead()
	{
		if (onDeath)
			Spawn ();
	}
}
