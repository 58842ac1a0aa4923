using UnityEngine;

namespace BE
{
	// Building in a mission: a tap on a platform opens the radial menu to build on it, a tap on a
	// platform with a tower selects the tower (upgrade menu). The menu's actions pay and build here.
	public class BEBuildRoot : MonoBehaviour
	{
		public static BEBuildRoot instance;

		public Platform CurrenPlatform;
		public Vector3 BuildPosition;
		public bool InSetDestination;
		// A press that moves farther than this (pixels) before its release is a drag, not a tap.
		public float tapSlop = 20;

		Vector3 pressPosition;
		Platform lastPlatform;

		void Awake()
		{
			instance = this;
		}

		void Update()
		{
			// Dams dragged but not paid for are dropped when the menu leaves their platform.
			if (lastPlatform != CurrenPlatform)
			{
				if (lastPlatform)
					lastPlatform.FinishBuilding(true);
				lastPlatform = CurrenPlatform;
			}
			if (Input.GetMouseButtonDown(0))
				pressPosition = Input.mousePosition;
			if (!Input.GetMouseButtonUp(0) || SceneGame.isModalShow || (Input.mousePosition - pressPosition).magnitude > tapSlop)
				return;
			RaycastHit hit;
			if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
				return;
			Platform platform = hit.collider.GetComponent<Platform>();
			if (platform == null)
				return;
			CurrenPlatform = platform;
			BuildPosition = platform.transform.position;
			if (platform.Turret != null)
				SceneGame.instance.TowerSelect(platform.Turret.gameObject);
			else
				UICirclePopup.Show(CircleMenuType.Create, BuildPosition);
		}

		public int GetTurretBuildPrice(int type)
		{
			return TDDatabase.GetTowerDef(type, 0).BuildPrice;
		}

		public bool GoldDeduct(int price)
		{
			if (SceneGame.Gold.Target() < price)
				return false;
			SceneGame.Gold.ChangeDelta(-price);
			return true;
		}

		// A preview shows a tower's range and stats only: it neither fights nor stands on a platform.
		public GameObject TurretCreate(Vector3 pos, int type, int level, bool preview)
		{
			BETurret turret = Instantiate(TDDatabase.GetTowerDef(type, level).prefab);
			turret.transform.position = pos;
			turret.PreviewMode = preview;
			return turret.gameObject;
		}

		// The tower is paid with what the platform still costs (inactive, unpaid dams); the menu then
		// finishes the platform.
		public void TurretAdd(int type)
		{
			if (!GoldDeduct(GetTurretBuildPrice(type) + CurrenPlatform.GetBuildPrice()))
				return;
			CurrenPlatform.Turret = TurretCreate(BuildPosition, type, 0, false).GetComponent<BETurret>();
		}

		// The selected tower is replaced by the upgrade's tower.
		public void TurretUpgrade(TowerDef def)
		{
			if (!GoldDeduct(def.UpgradePrice))
				return;
			BETurret old = SceneGame.goTowerSelected.GetComponent<BETurret>();
			BETurret turret = TurretCreate(old.transform.position, def.prefab.Type, def.prefab.Level, false).GetComponent<BETurret>();
			turret.IsPrebuilded = old.IsPrebuilded;
			CurrenPlatform.Turret = turret;
			Destroy(old.gameObject);
		}

		public void TurretSell()
		{
			BETurret turret = SceneGame.goTowerSelected.GetComponent<BETurret>();
			SceneGame.Gold.ChangeDelta(TDDatabase.GetTowerDef(turret.Type, turret.Level).SellPrice);
			CurrenPlatform.Turret = null;
			Destroy(turret.gameObject);
		}
	}
}
