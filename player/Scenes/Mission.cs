/*
 * Registers the three mission scenes and builds each one in code from a mission id of 0, 1 or 2.
 * BuildMission loads the data and settings first and stores the id in BESetting.ActiveSceneID. It
 * then creates the camera, the in-game canvas, the result dialog, the wave indicator prefab, the
 * spawner and the game object, and finally the paths and waves that the id selects. Path, Wave and
 * Item are small builders for that last step. MissionParts runs last, because the other files'
 * parts look up Canvas, Paths, PathSea and Spawn by name and read the stored id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using BE;

namespace Player
{
	public static partial class Scenes
	{
		// Enemy ids of DataMissions.
		const int Jeep = 0, Tank = 1, Helicopter = 2, Submarine = 3;

		static partial void RegisterMissions()
		{
			// Scene MissionN builds with id N-1, and the lambda keeps the build from running until
			// the registry calls it.
			SceneManager.Register("Mission1", () => BuildMission(0));
			SceneManager.Register("Mission2", () => BuildMission(1));
			SceneManager.Register("Mission3", () => BuildMission(2));
		}

		// A battle scene: camera, HUD, result dialog, paths and waves of mission id, then the parts
		// the other files add (MissionParts).
		static void BuildMission(int id)
		{
			// Database has to run before anything else here, because it sets a new
			// TDDatabase.instance that the later parts read, such as the rocket tower's bullet for
			// the support unit.
			Database();
			BESetting.Load();
			// The id must be stored before MissionParts, since the support part adds Mission3's
			// carrier wave only when it equals 2.
			BESetting.ActiveSceneID = id;

			// The camera stands 40 up and 25 back, pitched 60 degrees down, which aims it at a
			// point near the origin.
			Camera(new Vector3(0, 40, -25), new Vector3(60, 0, 0)).AddComponent<bl_CameraOrbit>();
			Audio();
			Obj("SoundManager", null, typeof(AudioSource), typeof(SoundManager));
			Obj("ShareScreenshoot", null, typeof(ShareScreenshoot));
			Obj("Fog", null, typeof(GlobalFogScroll));
			// One PathLine prefab serves both objects: PathVisualization draws with the prefab's
			// own LineRenderer, and PathVisualizationDefault is handed the prefab as its go.
			GameObject line = Prefab("PathLine", typeof(LineRenderer));
			line.AddComponent<PathVisualization>().line = line.GetComponent<LineRenderer>();
			Obj("PathVisualizationDefault", null, typeof(PathVisualizationDefault)).GetComponent<PathVisualizationDefault>().go = line;

			GameObject canvas = UI("Canvas", null, typeof(Canvas));
			GameObject panel = UI("PanelInGame", canvas, typeof(CanvasGroup), typeof(UIInGame));
			UIInGame inGame = panel.GetComponent<UIInGame>();
			inGame.canvasGroup = panel.GetComponent<CanvasGroup>();
			// healthRoot and Indicators start as empty holders; the Indicators root is passed to
			// the spawner further down.
			inGame.healthRoot = UI("HealthBars", panel).transform;
			GameObject indicators = UI("Indicators", panel);
			GameObject waveInfo = UI("WaveInfo", panel, typeof(Image));
			// Shown at the start (SceneGame.Awake finds its button among the active children); "Got it"
			// puts the game in play.
			waveInfo.transform.position = new Vector3(640, 360, 0);
			((RectTransform)waveInfo.transform).sizeDelta = new Vector2(300, 160);
			Label("Name", waveInfo, "Get ready!");
			Label("Explain", waveInfo, "Tap a wave's indicator to see what comes, tap it again to call the wave.");
			Button("ButtonGotIt", waveInfo, null, "Got it");
			Label("Text", UI("Info", panel, typeof(Image)), "Call a wave before its time runs out for bonus gold.");
			Label("WaveBonus", panel).gameObject.AddComponent<UIText>().enabled = false;
			UI("Briefing", panel, typeof(BriefingLogic));
			GameObject abilities = UI("Abilities", panel);
			AbilityManager abilityManager = abilities.AddComponent<AbilityManager>();
			abilityManager.abilitysObject = UI("Bar", abilities);
			abilityManager.stopTargetArea = UI("StopArea", abilities, typeof(Image));
			abilityManager.infoText = Label("Text", abilityManager.stopTargetArea);
			abilityManager.abilityButtons = new AbilityActionButton[0];

			GameObject overlay = UI("PanelOverlay", canvas);
			Label("Text", UI("LabelWave", overlay));
			Label("Text", UI("LabelGold", overlay));
			Label("Text", UI("LabelLife", overlay));
			ResultDialog(canvas);

			// The indicator prefab is 60 by 60, with Air and Submarine image children. The spawner
			// receives it together with the Indicators root.
			GameObject indicator = Prefab("Indicator", typeof(RectTransform), typeof(Image), typeof(Button), typeof(UIIndicator));
			((RectTransform)indicator.transform).sizeDelta = new Vector2(60, 60);
			indicator.GetComponent<UIIndicator>().air = UI("Air", indicator, typeof(Image)).transform;
			indicator.GetComponent<UIIndicator>().submarines = UI("Submarine", indicator, typeof(Image)).transform;
			BESpawn spawn = Obj("Spawn").AddComponent<BESpawn>();
			spawn.prefIndicator = indicator;
			spawn.indicatorRoot = indicators.transform;

			SceneGame game = Obj("SceneGame").AddComponent<SceneGame>();
			game.SpecialPermissions = new SceneGame.Permission[0];
			// The camera limits span x from -30 to 30 and z from -30 to 20. Every mission starts
			// with 100 gold and no special permissions, while lives are set per id below.
			game.CamLimitXmin = -30;
			game.CamLimitXmax = 30;
			game.CamLimitZmin = -30;
			game.CamLimitZmax = 20;
			game.GoldStart = 100;

			GameObject paths = Obj("Paths");
			// The air path is shared by all three missions: three waypoints crossing the map from
			// (-22, -15) to (22, 15).
			BEPath air = Path(paths, "PathAir", BEPath.Method.waypoint, new Vector3(-22, 0, -15), new Vector3(0, 0, 5), new Vector3(22, 0, 15));
			// Mission2 (id 1) uses three path methods: navmesh, astar with only its two end
			// points, and a closed CatmulRom loop used by the submarines. It starts with 5 lives.
			if (id == 1)
			{
				BEPath navmesh = Path(paths, "PathNavmesh", BEPath.Method.navmesh, new Vector3(-20, 0, 10), new Vector3(0, 0, 12), new Vector3(20, 0, -5));
				BEPath astar = Path(paths, "PathAstar", BEPath.Method.astar, new Vector3(-20, 0, -10), new Vector3(20, 0, 10));
				BEPath loop = Path(paths, "PathLoop", BEPath.Method.waypoint, new Vector3(-10, 0, -5), new Vector3(10, 0, -5), new Vector3(10, 0, 5), new Vector3(-10, 0, 5));
				loop.splineMode = BEPath.SplineMode.CatmulRom;
				loop.Loop = true;
				game.LifeStart = 5;
				spawn.Waves = new System.Collections.Generic.List<WaveTurn> {
					Wave(30, Item(Tank, 2, navmesh), Item(Jeep, 2, astar)),
					Wave(20, Item(Submarine, 2, loop), Item(Helicopter, 2, air)),
					Wave(20, Item(Tank, 2, navmesh), Item(Helicopter, 1, air), Item(Jeep, 2, astar)) };
			}
			else
			{
				// Missions 1 and 3 share the road, side and sea paths and 10 lives. Units on
				// PathSide, whose last point (5, 8) lies north of the road, are transferred to
				// PathRoad at point 3.
				BEPath road = Path(paths, "PathRoad", BEPath.Method.waypoint, new Vector3(-20, 0, 10), new Vector3(-5, 0, 10), new Vector3(-5, 0, 0),
					new Vector3(5, 0, 0), new Vector3(5, 0, -8), new Vector3(20, 0, -8));
				BEPath side = Path(paths, "PathSide", BEPath.Method.waypoint, new Vector3(5, 0, 20), new Vector3(5, 0, 8));
				side.TransferToPath = road;
				side.TransferToPoint = 3;
				BEPath sea = Path(paths, "PathSea", BEPath.Method.waypoint, new Vector3(20, 0, 18), new Vector3(12, 0, 5), new Vector3(-12, 0, -5), new Vector3(-20, 0, -12));
				game.LifeStart = 10;
				// Id 0 gets three waves and id 2 gets four. For id 2 the support part inserts one
				// more wave at the front, so Mission3 plays five.
				spawn.Waves = id == 0 ? new System.Collections.Generic.List<WaveTurn> {
					Wave(30, Item(Jeep, 2, road)),
					Wave(20, Item(Jeep, 2, side), Item(Submarine, 1, sea)),
					Wave(20, Item(Helicopter, 2, air), Item(Tank, 1, road)) }
				: new System.Collections.Generic.List<WaveTurn> {
					Wave(30, Item(Tank, 2, road)),
					Wave(20, Item(Jeep, 3, side), Item(Helicopter, 2, air)),
					Wave(20, Item(Submarine, 2, sea)),
					Wave(20, Item(Tank, 2, road), Item(Helicopter, 2, air)) };
			}
			MissionParts();
		}

		/// <summary>
		/// Each point becomes a child named Point0001, Point0002 and so on, with i + 1 padded to
		/// four digits. Points are appended in the order given, so the list keeps the argument
		/// order.
		/// </summary>
		static BEPath Path(GameObject parent, string name, BEPath.Method method, params Vector3[] points)
		{
			BEPath path = Obj(name, parent).AddComponent<BEPath>();
			path.method = method;
			for (int i = 0; i < points.Length; i++)
			{
				GameObject point = Obj("Point" + (i + 1).ToString("0000"), path.gameObject, typeof(BEPathPoint));
				point.transform.position = points[i];
				path.Points.Add(point.transform);
			}
			return path;
		}

		static WaveTurn Wave(float prepareTime, params WaveTurnItem[] items)
		{
			// Opening waves in this file get a PrepareTime of 30, later ones 20.
			return new WaveTurn { items = items, PrepareTime = prepareTime };
		}

		static WaveTurnItem Item(int enemy, int count, BEPath path)
		{
			// Every item spawns at a fixed interval of 1.5; only the enemy, count and path vary.
			return new WaveTurnItem { EnemyID = enemy, Count = count, Interval = 1.5f, path = path };
		}

		// The result dialog (UIResult) with its stars, credits, buttons and the defeat offers.
		static void ResultDialog(GameObject canvas)
		{
			UIResult result = UI("UIResult", canvas).AddComponent<UIResult>();
			GameObject dialog = UI("Dialog", result.gameObject);
			result.Dialog = dialog.AddComponent<Image>();
			result.title = Label("Title", dialog);
			result.stars = new Image[5];
			for (int i = 0; i < result.stars.Length; i++)
			{
				result.stars[i] = UI("Star" + i, dialog).AddComponent<Image>();
				// The stars are 60 apart at height 60, so x runs -120, -60, 0, 60 and 120 for i =
				// 0 to 4.
				result.stars[i].transform.localPosition = new Vector3(-120 + i * 60, 60, 0);
			}
			result.earnedText = Label("Earned", dialog);
			result.creditsIcon = UI("CreditsIcon", dialog).AddComponent<Image>();
			result.recordPanel = UI("Record", dialog);
			result.recordText = Label("Text", result.recordPanel);
			result.ButtonMenu = Button("ButtonMenu", dialog, result.OnButtonMenu).gameObject;
			// The menu button gets no text argument; its Text label is made here so the dialog can
			// set it through buttonExitText.
			result.buttonExitText = Label("Text", result.ButtonMenu);
			result.ButtonRetry = Button("ButtonRetry", dialog, result.OnButtonRetry, "RETRY").gameObject;
			result.ButtonNext = Button("ButtonNext", dialog, result.OnButtonNext, "NEXT").gameObject;
			// NEXT starts hidden, while RETRY and the menu button stay visible.
			result.ButtonNext.SetActive(false);
			result.shareButton = Button("ButtonShare", dialog, result.ShowShareImage, "SHARE");
			result.shareImage = UI("ShareImage", dialog).AddComponent<Image>();
			result.doublerPanel = UI("Doubler", dialog);
			// Doubler, support and support pack each hold one button wired to the matching
			// UIResult method, with a Count label on the button.
			result.doublerButtonCount = Label("Count", Button("Button", result.doublerPanel, result.ShowRewardedAd).gameObject);
			result.supportPanel = UI("Support", dialog);
			result.supportButtonCount = Label("Count", Button("Button", result.supportPanel, result.BuySupport).gameObject);
			result.supportPackPanel = UI("SupportPack", dialog);
			result.supportPackButtonCount = Label("Count", Button("Button", result.supportPackPanel, result.BuySupportPack).gameObject);
			result.supportPackText = Label("Text", result.supportPackPanel);
			result.hintPanel = UI("Hint", dialog);
			result.hintText = Label("Text", result.hintPanel);
			// The sounds are empty AudioClips that carry only a name.
			result.WinSound = new AudioClip { name = "Win" };
			result.LooseSound = new AudioClip { name = "Loose" };
			result.battle_star = new AudioClip { name = "Star" };
		}
	}
}
