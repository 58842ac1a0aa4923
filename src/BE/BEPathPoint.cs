using UnityEngine;

namespace BE
{
	public class BEPathPoint : MonoBehaviour
	{
		// A point just added to its path: the path's mesh is rebuilt to take it in.
		public void Init()
		{
			transform.parent.GetComponent<BEPath>().Build();
		}
	}
}
