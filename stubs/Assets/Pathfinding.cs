// Stand-in for the A* Pathfinding Project (Seeker, AIPath, SimpleSmoothModifier): AIPath walks straight to its target.
using UnityEngine;

/// <summary>
/// Empty here; the real Seeker computes the paths that AIPath follows, and this AIPath never uses
/// it.
/// </summary>
public class Seeker : MonoBehaviour
{
}

public class AIPath : MonoBehaviour
{
	public Transform target;
	public bool canMove = true;
	public float speed = 3f;
	public float turningSpeed = 5f;
	public float pickNextWaypointDist = 2f;
	public float endReachedDistance = 0.2f;
	public float offset;
	bool reached;

	public float remainingDistance
	{
		get { return target == null ? 0f : Vector3.Distance(transform.position, target.position); }
	}

	protected virtual void Update()
	{
		if (!canMove || target == null)
			return;
		Vector3 dir = target.position - transform.position;
		float distance = dir.magnitude;
		if (distance <= endReachedDistance)
		{
			if (!reached)
			{
				reached = true;
				OnTargetReached();
			}
			return;
		}
		reached = false;
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(dir), turningSpeed * Time.deltaTime);
		transform.position += dir * (System.Math.Min(speed * Time.deltaTime, distance) / distance);
	}

	public virtual void OnTargetReached()
	{
	}
}

namespace Pathfinding
{
	public class SimpleSmoothModifier : MonoBehaviour
	{
		public float maxSegmentLength = 2f;
	}
}
