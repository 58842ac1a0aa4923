using UnityEngine;
using UnityEngine.UI;
using BE;

namespace Player
{
	// Building in a mission: the build root, the radial menu (UICirclePopup) with its button prefabs
	// and icons, and the platforms: empty, inactive with a build price, prebuilt with its tower,
	// prebuilt with dams.
	public static partial class Scenes
	{
		static partial void MissionTowers()
		{
			foreach (string icon in new[] { "CheckedMark", "Lock", "prohibition", "Dollar", "Links" })
				Resources.Register("Icons/" + icon, new Sprite { name = icon });
			SoundTemplate sounds = Obj("SoundTemplate").AddComponent<SoundTemplate>();
			sounds.damBuild = new AudioClip { name = "DamBuild" };
			sounds.platformBuild = new AudioClip { name = "PlatformBuild" };
			sounds.platformSell = new AudioClip { name = "PlatformSell" };
			Obj("BuildRoot").AddComponent<BEBuildRoot>();
			RadialMenu(GameObject.Find("Canvas"));

			GameObject dam = Prefab("Dam", typeof(MeshRenderer));
			GameObject platforms = Obj("Platforms");
			AddPlatform(platforms, "Platform1", new Vector3(-10, 0, 5), true, false, dam);
			AddPlatform(platforms, "Platform2", new Vector3(0, 0, 4), true, false, dam);
			AddPlatform(platforms, "Platform3", new Vector3(10, 0, -3), false, false, dam);
			// The prebuilt tower stands in a corner, out of the enemies' reach: it changes no battle.
			AddPlatform(platforms, "Platform4", new Vector3(26, 0, -16), true, true, dam).Turret = PlaceTower(TowerID.Rocket, new Vector3(26, 0, -16));
			Platform dammed = AddPlatform(platforms, "Platform5", new Vector3(-10, 0, -12), true, true, dam);
			dammed.AddDams(new Vector3(-4, 0, -12));
			dammed.FinishBuilding(false);
		}

		static Platform AddPlatform(GameObject parent, string name, Vector3 pos, bool active, bool prebuilt, GameObject dam)
		{
			GameObject go = Obj(name, parent, typeof(BoxCollider));
			go.transform.position = pos;
			go.GetComponent<BoxCollider>().size = new Vector3(3, 0.5f, 3);
			Obj("Model", go, typeof(MeshRenderer));
			Platform platform = go.AddComponent<Platform>();
			platform.IsActive = active;
			platform.IsPrebuilded = prebuilt;
			platform.prefDam = dam;
			return platform;
		}

		// The menu: a screen-wide backdrop that closes it, the band that holds the buttons and the
		// info panel (title, text, tower icon, stats), and the dam button's hint.
		static void RadialMenu(GameObject canvas)
		{
			GameObject root = UI("UICirclePopup", canvas, typeof(CanvasGroup));
			Button backdrop = Button("ButtonBand", root, UICirclePopup.HideMenu);
			backdrop.transform.position = new Vector3(640, 360, 0);
			((RectTransform)backdrop.transform).sizeDelta = new Vector2(1280, 720);
			GameObject band = UI("Band", root);
			GameObject info = UI("BuildInfo", band, typeof(Image));
			GameObject header = UI("Header", info);
			Label("Title", header);
			UI("Icon", UI("Circle", header, typeof(Image)), typeof(Image));
			Label("Info", info);
			GameObject stats = UI("StatsTable", info);
			Label("Dmg", stats, "Damage");
			Label("DmgVal", stats);
			Label("Rad", stats, "Range");
			Label("RadVal", stats);
			Label("Cool", stats, "Reload");
			Label("CoolVal", stats);
			info.SetActive(false);
			Tooltip tooltip = Label("DragTooltip", root, "Drag from here to the map to lay dams.").gameObject.AddComponent<Tooltip>();
			tooltip.gameObject.SetActive(false);

			UICirclePopup popup = root.AddComponent<UICirclePopup>();
			popup.prefButton = CircleButtonPrefab("CircleButton");
			popup.prefButton2 = CircleButtonPrefab("CircleButtonTower");
			popup.goBand = band;
			popup.goBuildInfo = info;
			popup.buttonBand = backdrop;
			popup.dragTooltip = tooltip;
		}

		static GameObject CircleButtonPrefab(string name)
		{
			GameObject go = Prefab(name, typeof(RectTransform), typeof(Image), typeof(Button));
			((RectTransform)go.transform).sizeDelta = new Vector2(80, 80);
			UI("Icon", go, typeof(Image));
			Label("Price", go).transform.localPosition = new Vector3(0, -30, 0);
			UI("Selected", go, typeof(Image)).SetActive(false);
			return go;
		}
	}
}
