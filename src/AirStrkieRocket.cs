/*
 * Rocket that, after Init aims it at a point, flies straight along its forward axis at speed until
 * it reaches ground level or, when checkCollide is set, hits a trigger. Exploding sends
 * OnTriggerEnter with its own collider to every collider within radiusOnHit, runs its
 * OnDestroySpawn and destroys itself.
 */
using UnityEngine;

public class AirStrkieRocket : MonoBehaviour {
	public bool checkCollide = true;
	public float speed = 100;
	public float damageСoefficient = 0.2f;
	public float damageDirect;
	public float radiusOnHit;

	Vector3 targetPoint;

	bool init;

	public void Init(Vector3 targetPoint)
	{
		this.targetPoint = targetPoint;
		transform.parent = null; 
		transform.rotation = Quaternion.LookRotation(targetPoint - transform.position);
		init = true;
	}

	void Update()
	{
		if (init)
		{
			transform.position = transform.position + transform.forward*Time.deltaTime*speed;
			if (transform.position.y <= 0)
			{
				// The flag is cleared before exploding so the explosion's own OnTriggerEnter
				// messages cannot set it off again.
				init = false;
				Explode();
			}
		}
	}

	void Explode()
	{
		if (radiusOnHit > 0)
		{
			var col = GetComponent<Collider>();
			var cols = Physics.OverlapSphere(transform.position, radiusOnHit);
			foreach (var c in cols)
			{
				c.gameObject.SendMessage("OnTriggerEnter", col, SendMessageOptions.DontRequireReceiver);
			}
		}
		GetComponent<OnDestroySpawn>().Destroy();
		Destroy(gameObject);
	}

	void OnTriggerEnter(Collider other)
	{
		if (checkCollide && init)
		{
			init = false;
			Explode();
		}
	}
}
