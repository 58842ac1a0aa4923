using UnityEngine;

namespace BE
{
	public class BEPathPoint : MonoBehaviour
	{
		public void Init()
		{
			throw new System.NotImplementedException("issue 11");
		}
	}
}
