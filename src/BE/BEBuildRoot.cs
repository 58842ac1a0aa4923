using UnityEngine;

namespace BE
{
	public class BEBuildRoot : MonoBehaviour
	{
		public static BEBuildRoot instance;

		public Platform CurrenPlatform;
		public Vector3 BuildPosition;
		public bool InSetDestination;

		void Awake()
		{
			instance = this;
		}

		public int GetTurretBuildPrice(int type)
		{
			throw new System.NotImplementedException("issue 4");
		}

		public bool GoldDeduct(int price)
		{
			throw new System.NotImplementedException("issue 4");
		}

		public GameObject TurretCreate(Vector3 pos, int type, int level, bool preview)
		{
			throw new System.NotImplementedException("issue 4");
		}

		public void TurretAdd(int type)
		{
			throw new System.NotImplementedException("issue 4");
		}

		public void TurretUpgrade(TowerDef def)
		{
			throw new System.NotImplementedException("issue 4");
		}

		public void TurretSell()
		{
			throw new System.NotImplementedException("issue 4");
		}
	}
}
