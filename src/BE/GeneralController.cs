using UnityEngine;
using UnityEngine.AI;

namespace BE
{
	// Walks a turret's general with its NavMeshAgent.
	public class GeneralController : MonoBehaviour
	{
		public void StopMove()
		{
			GetComponent<NavMeshAgent>().SetDestination(transform.position);
		}
	}
}
