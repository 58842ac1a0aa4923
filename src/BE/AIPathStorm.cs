using Pathfinding;

public class AIPathStorm : AIPath
{
	public float GetDistanceLeft()
	{
		return remainingDistance;
	}

	// The end of an A* route ends the follower's path, as the end of a waypoint route does.
	public override void OnTargetReached()
	{
		GetComponent<BE.BEPathFollower>().AstarMoveEnd();
	}
}
