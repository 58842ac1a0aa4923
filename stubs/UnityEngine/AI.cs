// Stand-in for UnityEngine.AI: no navmesh, an agent walks straight to its destination.
namespace UnityEngine.AI
{
	public enum NavMeshPathStatus
	{
		PathComplete,
		PathPartial,
		PathInvalid
	}

	public sealed class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];
		public NavMeshPathStatus status { get; internal set; }
	}

	public sealed class NavMeshAgent : Behaviour
	{
		Vector3 destination;

		public float radius { get; set; } = 0.5f;
		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float stoppingDistance { get; set; }
		/// <summary>
		/// Fixed here; Unity's agent reports paths still computing, partial or invalid.
		/// </summary>
		public bool pathPending { get { return false; } }
		public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
		public bool hasPath { get; private set; }
		public Vector3 velocity { get; set; }

		public float remainingDistance
		{
			get { return hasPath ? Vector3.Distance(transform.position, destination) : 0f; }
		}

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasPath = true;
			return true;
		}

		void Update()
		{
			if (!hasPath)
				return;
			Vector3 dir = destination - transform.position;
			float distance = dir.magnitude;
			if (distance > stoppingDistance)
			{
				float step = System.Math.Min(speed * Time.deltaTime, distance);
				velocity = dir * (speed / distance);
				Vector3 flat = new Vector3(dir.x, 0f, dir.z);
				// Turns at once; Unity's agent turns at most angularSpeed degrees per second.
				if (flat.sqrMagnitude > 0f)
					transform.rotation = Quaternion.LookRotation(flat);
				transform.position += dir * (step / distance);
				distance -= step;
			}
			if (distance <= stoppingDistance)
			{
				hasPath = false;
				velocity = Vector3.zero;
			}
		}
	}
}
