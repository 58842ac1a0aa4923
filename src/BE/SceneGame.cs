/*
 * Runs one tower-defence stage. Awake caches the in-game UI, creates the static Gold and Life
 * counters, subscribes the wave label to OnWaveStart and can add a raised collision copy of the
 * terrain; Start then applies difficulty and the starting values. Update ends the stage as cleared
 * once InGame is set, no counted enemy remains and the spawner reports completion. Enemies report
 * through EnemyAdd, EnemyDead and EnemyPassed, which keep EnemyCount and activeMobs in step.
 * GameEnd runs once per InGame period and starts GameEndShow, which can offer one retry before the
 * results screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Diagnostics;

namespace BE
{
	public class SceneGame : MonoBehaviour
	{
		/// <summary>
		/// Assigned in Awake, so it refers to the most recently awakened stage.
		/// </summary>
		public static SceneGame instance;

		/// <summary>
		/// Awake reads these two values; with an offset of 0 and a scale of 1 no terrain copy is
		/// made.
		/// </summary>
		public float altTerrainScale = 1f;
		public float altTerrainOffset;

		[Space] 
		public float CamLimitXmin;
		public float CamLimitXmax;
		public float CamLimitZmin;
		public float CamLimitZmax;

		/// <summary>
		/// Start overwrites this for difficulty modes 1 and 2.
		/// </summary>
		public int LifeStart;
		public int GoldStart;
		
		[Space(20)]
		public bool CanBuildPlatforms = true;
		public bool CanBuildDams = true;
		public bool CanBuildAll;
		/// <summary>
		/// Each entry grants one tower id and upgrade pair in HaveTowerUpgradeType, whatever the
		/// player or mission has unlocked.
		/// </summary>
		public Permission[] SpecialPermissions;
		
		[Space(20)]
		public int abilitySlotsAvailable = 4;
		public AbilitySet forcedAbilitySet;

		private GameObject goCamera;
		private GameObject goWaveInfo;
		[HideInInspector] public GameObject goUIInfo;

		[Space(20)] 
		public List<BEPathFollower> activeMobs = new List<BEPathFollower>();

		BESpawn spawn = null;
		/// <summary>
		/// Goes up once per EnemyAdd and down once per death or pass. Zero together with a
		/// completed spawner means the stage is cleared.
		/// </summary>
		int EnemyCount = 0;
		Text uiWaveInfo;
		UIText uiWaveBonus;
		/// <summary>
		/// While true, Escape does not open the pause menu.
		/// </summary>
		static public bool isModalShow = false;
		static public GameObject goTowerSelected;
		public bool StageClear { get; private set; }
		static public int Speed = 1;
		public static BENumber Gold;
		public static BENumber Life;
		public static bool GodMode;
		/// <summary>
		/// GameEnd returns early while this is false, so a stage end is handled once. ResumeGame,
		/// hideWaveInfo and starting a wave set it back to true.
		/// </summary>
		public static bool InGame;

		//bonus info 
		int WaveIndicatorIdx = -1;

		//Zoom toggle info 
		float zoomCurrent = 17.5f;

		void Awake()
		{
			SceneGame.instance = this;
			// These name lookups need Main Camera, Canvas/PanelInGame, PanelOverlay and Spawn in
			// the scene. A missing object throws NullReferenceException here.
			goCamera = GameObject.Find("Main Camera").gameObject;

			Transform panelInGame = GameObject.Find("Canvas").transform.Find("PanelInGame");
			goWaveInfo = panelInGame.transform.Find("WaveInfo").gameObject;
			goUIInfo = panelInGame.transform.Find("Info").gameObject;
			uiWaveInfo = GameObject.Find("PanelOverlay").transform.Find("LabelWave").transform.Find("Text").GetComponent<Text>();
			uiWaveBonus = panelInGame.Find("WaveBonus").GetComponent<UIText>();
			spawn = (BESpawn) GameObject.Find("Spawn").gameObject.GetComponent("BESpawn");
			// A missing spawner is only logged. Update and the wave methods still dereference
			// spawn.
			if (spawn == null)
			{
				UnityEngine.Debug.LogError("Spawner is null!");
			}

			// Gold and Life are static, so every scene load replaces them and binds them to its
			// own overlay labels.
			Gold = new BENumber(BENumber.IncType.VALUE, 0, 100000000, 0);
			Gold.AddUIText(GameObject.Find("PanelOverlay").transform.Find("LabelGold").transform.Find("Text").GetComponent<Text>());
			Life = new BENumber(BENumber.IncType.VALUE, 0, double.MaxValue, 0);
			Life.AddUIText(GameObject.Find("PanelOverlay").transform.Find("LabelLife").transform.Find("Text").GetComponent<Text>());
			OnWaveStart += OnWaveStarted;
			Button btnWaveInfoGotIt = goWaveInfo.GetComponentInChildren<Button>();
			btnWaveInfoGotIt.onClick.AddListener(() => { SceneGame.instance.hideWaveInfo(); });

			if (altTerrainOffset != 0 || altTerrainScale != 1)
			{
				GameObject terrain = GameObject.Find("Terrain");

				if (terrain)
				{
					// The copy is a child of the original terrain. It keeps the collider but loses
					// the renderer, is lifted by altTerrainOffset and stretched vertically, so a
					// scale of 1.5 adds 0.5 to its local Y scale. The original then loses its
					// collider, which leaves collisions to the invisible copy on the Rock layer.
					GameObject cloneTerrain = Instantiate(terrain, terrain.transform);
					Destroy(cloneTerrain.GetComponent<MeshRenderer>());
					cloneTerrain.transform.position += Vector3.up * altTerrainOffset;
					cloneTerrain.transform.localScale += Vector3.up * (altTerrainScale - 1);
					cloneTerrain.layer = LayerMask.NameToLayer("Rock");
					Destroy(terrain.GetComponent<Collider>());
				}
				
			}
			
			// Keeps the device screen from sleeping during the stage.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;


			UnityEngine.Debug.Log("Scene Awake");
		}

		void Start()
		{
			
			// SceneMenu resets StageRunCount to 0, so the info panel stays visible only on the
			// first stage run after returning to the menu.
			if (BESetting.StageRunCount != 0) goUIInfo.SetActive(false);
			BESetting.StageRunCount++;
			BESetting.Save();

			// Mode 1 starts with 3 lives and mode 2 with 1. Any other mode keeps the inspector
			// value.
			if (PlayerInfo.Instance.Mode == 1)
			{
				LifeStart = 3;
			}else if (PlayerInfo.Instance.Mode == 2)
			{
				LifeStart = 1;
			}
			
			Gold.ChangeTo(GoldStart);
			Life.ChangeTo(LifeStart);
			SceneGame.isModalShow = false;

			
			if (CanBuildPlatforms == false)
			{
				GameObject goPanelPlatform = GameObject.Find("PanelPlatform");
				if (goPanelPlatform)
					goPanelPlatform.SwitchActive(false);
				else
					UnityEngine.Debug.LogError("Can't find PanelPlatform");
			}
			
			
			SceneType s = TDDatabase.GetScene(BESetting.ActiveSceneID);

			Dictionary<string, object> customData = new Dictionary<string, object>();
			customData.Add("Mission", s.scene);
			customData.Add("Difficulty", PlayerInfo.Instance.Mode.ToString());
			customData.Add("Version", Application.version);
			Analytics.CustomEvent("START",
				customData);
			UnityEngine.Debug.Log("Level START: "+s.scene + " Difficulty " + PlayerInfo.Instance.Mode.ToString() + " Version " + Application.version);
		}

		/// <summary>
		/// Checks in this order: CanBuildAll, then a matching SpecialPermissions entry. After that,
		/// a stage not entered from the menu compares the current mission id with the definition's
		/// required level id; for example, a requirement of 5 in mission 4 gives false. A stage
		/// entered from the menu asks PlayerInfo instead: isUnlockedTower for the base tower and
		/// HaveTowerUpgradeType for upgrades.
		/// </summary>
		public bool HaveTowerUpgradeType(int id, TowerUpgradeType type)
		{
			if (CanBuildAll) return true;
			
			if (SpecialPermissions.Length > 0)
			{
				var checkPermission = SpecialPermissions.FirstOrDefault(x => x.TowerId == id && x.TowerUpgrade == type);
				if (checkPermission != null) return true;
			}
			
			if (type == TowerUpgradeType.None)
			{
				if (!MainMenuCheck.fromMenu)
				{
					return getCurrentMissionId() >= TDDatabase.GetTowerDef(id, type).GetRequiredLevelId();
				}
				else
				{
					return PlayerInfo.Instance.isUnlockedTower((TowerID)id);
				}
			}
			else
			{
				if (!MainMenuCheck.fromMenu)
				{
					return getCurrentMissionId() >= TDDatabase.GetTowerDef(id, type).GetRequiredLevelId();
				}
				else
				{
					return PlayerInfo.Instance.HaveTowerUpgradeType((TowerID)id, type);
				}
			}
		}

		/// <summary>
		/// Linear search by active scene name. It returns 0 when no scene matches, and such a
		/// mission still passes requirements of 0.
		/// </summary>
		public int getCurrentMissionId()
		{
			string sceneName = SceneManager.GetActiveScene().name;
			foreach (SceneType s in TDDatabase.instance.Scenes)
			{
				if (sceneName == s.scene)
				{
					return s.id;
				}
			}
			return 0;
		}

		void Update()
		{
			if (isModalShow == false)
			{
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					OnButtonPause();
				}
			}

			// GameEnd clears InGame, so this condition does not fire again on later frames.
			if (InGame && StageClear == false && EnemyCount == 0 && spawn.CompleteAll())
			{
				GameEnd(true);
			}
			Gold.Update();
			Life.Update();

			//wave indicator info display
			if (WaveIndicatorIdx != -1)
			{
				// The pivot is flipped toward the screen centre. A spawner on the left half gets
				// pivot x -0.3, which places the panel to its right, and the same rule applies
				// vertically.
				WaveTurnItem turn = spawn.Waves[spawn.GetWaveID()].items[WaveIndicatorIdx];
				Vector3 spawnerPos = turn.path.GetStart().position;
				Vector3 posOnScreen = Camera.main.WorldToScreenPoint(spawnerPos);
				posOnScreen.z = 0;

				BESetting.instance.MakeUIInsideScreen(goWaveInfo.transform);
				BESetting.instance.MakeEnemyIndicatorInsideScreen(spawnerPos, goWaveInfo.transform as RectTransform);

				(goWaveInfo.transform as RectTransform).pivot = new Vector2(
					posOnScreen.x < Screen.width * 0.5f ? -0.3f : 1.3f,
					posOnScreen.y < Screen.height * 0.5f ? -0.3f : 1.3f);
			}

			// Any left click hides the first-run info panel.
			if (Input.GetMouseButtonDown(0))
			{
				goUIInfo.SetActive(false);
			}
		}

		public void EnemyAdd(BEEnemy scriptEnemy)
		{
			EnemyCount++;
			activeMobs.Add(scriptEnemy.GetComponent<BEPathFollower>());
		}
		
		public void EnemyDead(int DatabaseID, BEEnemy beEnemy)
		{
			EnemyCount--;
			EnemyDef e = TDDatabase.GetEnemyDef(DatabaseID);
			// The gold reward is looked up by the enemy's database id.
			Gold.ChangeDelta(e.Reward);
			
			activeMobs.Remove(beEnemy.GetComponent<BEPathFollower>());
		}


		/// <summary>
		/// Until Time.time passes this value, passing enemies cost no life. ResumeGame sets it.
		/// </summary>
		private float immunedBefore = 0f;
		public void EnemyPassed(BEEnemy beEnemy)
		{
			BEAudioManager.SoundPlay(9);
			EnemyCount--;

			// GodMode skips both the life loss and the defeat check.
			if (!GodMode)
			{
				if (Time.time > immunedBefore)
				{
					Life.ChangeDelta(-1);
				}
				
				// A target life below 0.001 counts as zero and ends the stage as failed.
				if (Life.Target() < 0.001)
				{
					GameEnd(false);
				}
			}

			activeMobs.Remove(beEnemy.GetComponent<BEPathFollower>());
		}
		
		public void OnButtonPause()
		{
			BEAudioManager.SoundPlay(6);
			UIOption.Show();
		}

		/// <summary>
		/// A clear records level clear info and shows results after 3 seconds; a failure shows them
		/// without delay.
		/// </summary>
		public void GameEnd(bool bClear)
		{
			if (!InGame) return;
			InGame = false;
			
			StageClear = bClear;
			if (StageClear)
			{
				BESetting.SetLevelClearInfo();
			}

			StartCoroutine(GameEndShow(StageClear ? 3.0f : 0.0f));
		}

		/// <summary>
		/// Called when play resumes after a retry. An immuneTimer of 5 at Time.time 100 protects
		/// life until 105; zero or less leaves the window unchanged.
		/// </summary>
		public void ResumeGame(float immuneTimer)
		{
			UIInGame.instance.Show();
			BriefingLogic.Instance.Restore();
			InGame = true;
			SceneGame.isModalShow = false;
			
			if (immuneTimer > 0f)
			{
				immunedBefore = Time.time + immuneTimer;
			}
		}

		/// <summary>
		/// Set once a retry is offered, so a scene instance offers the retry only once.
		/// </summary>
		private bool restored;

		public IEnumerator GameEndShow(float fDelay)
		{
			if (fDelay > 0.0001f)
			{
				yield return new WaitForSeconds(fDelay);
			}
			
			TimeMachine.Instance.SetRewind(TimeMachine.RewindState.normal);
			UIInGame.instance.Hide();
			BriefingLogic.Instance.ForcedHide();
			TimeMachine.Instance.SetEvent(TimeMachine.EventState.freeze);

			// && binds tighter than ||, so forcedRetry alone is enough. Otherwise the current wave
			// must be past half, for example wave 6 of 10 because 6 > 5. The session must also
			// have an earlier failure, and Random.Range(0, 2) must return 1, which happens on half
			// of the calls.
			if (!StageClear && !restored)
			{
				if ((BESpawn.instance.GetWaveID() > BESpawn.instance.Waves.Count / 2f) && PlayerInfo.Instance.SessionFails > 0
				         && UnityEngine.Random.Range(0, 2) > 0 || forcedRetry)
				{
					restored = true;
					UIResultRetry.Show();
					// SessionFails is reset when a retry is offered. It is incremented whenever
					// results are shown, after a clear as well as a failure.
					PlayerInfo.Instance.SessionFails = 0;
					yield break;
				}
			}

			UIResult.Show(StageClear);
			PlayerInfo.Instance.SessionFails++;
		}

		private bool forcedRetry;

		/// <summary>
		/// An index of -1 closes the panel. Clicking a new index shows that item's info. Clicking
		/// the selected index again closes the panel and starts the next wave.
		/// </summary>
		public void WaveIndicatorClicked(int idx)
		{
			BEAudioManager.SoundPlay(6);
			if (WaveIndicatorIdx != idx || idx == -1)
			{
				//unselect
				if (idx == -1)
				{
					goWaveInfo.SetActive(false);
					SceneGame.isModalShow = false;
				}
				else //display info
				{
					spawn.Waves[spawn.GetWaveID()].items[idx].SetInfo(goWaveInfo);
					BESetting.instance.MakeUIInsideScreen(goWaveInfo.transform);
					goWaveInfo.SetActive(true);
					SceneGame.isModalShow = true;
				}
				WaveIndicatorIdx = idx;
			}
			else //btn start next wave
			{
				goWaveInfo.SetActive(false);
				isModalShow = false;
				InGame = true;
				if (spawn.Waves[spawn.GetWaveID()].AutoStartWave)
				{
					// With PrepareRatio 0.6 the bonus is 1 + 0.4 × 15 = 7 gold. A ratio of 1 gives
					// 1 and a ratio of 0 gives 16.
					int bonus = (int) (1f + (1f - spawn.Waves[spawn.GetWaveID()].PrepareRatio) * 15f);
					Gold.ChangeDelta(bonus);
					
					//set position
					uiWaveBonus.transform.position = spawn.Waves[spawn.GetWaveID()].items[idx].uiNotifier.transform.position;
					uiWaveBonus.ShowText("+" + bonus);
					uiWaveBonus.enabled = true;
				}
				spawn.WaveStart();
				// Invoked after WaveStart, so subscribers receive the new wave id. Awake's
				// subscription makes the delegate non-null.
				OnWaveStart(BESpawn.instance.GetWaveID());
				WaveIndicatorIdx = -1;
			}
			UpdateWaveText();
		}

		public void hideWaveInfo()
		{
			WaveIndicatorIdx = -1;
			goWaveInfo.SetActive(false);
			SceneGame.isModalShow = false;
			InGame = true;
		}


		public delegate void OnWaveDelegate(int waveNumber);

		public OnWaveDelegate OnWaveStart;
		public OnWaveDelegate OnWaveEnd;

		public void OnWaveStarted(int waveNumber)
		{
			UpdateWaveText();
		}

		/// <summary>
		/// Shows the localized "WAVE" text followed by the current wave id and the wave count, for
		/// example "3/10".
		/// </summary>
		public void UpdateWaveText()
		{
			if (spawn.Waves != null)
			{
				uiWaveInfo.text = ScriptLocalization.Get("WAVE") + " " + spawn.GetWaveID() + "/" + spawn.Waves.Count;
			}
		}

		/// <summary>
		/// Hides the range of the previously selected turret and shows the new one; null only
		/// deselects. The upgrade popup opens only when the turret is not in preview mode.
		/// </summary>
		public void TowerSelect(GameObject go)
		{
			if (goTowerSelected != null)
			{
				BETurret t = goTowerSelected.GetComponent<BETurret>();
				t.SetRangeShow(false);
			}
			goTowerSelected = go;
			if (goTowerSelected != null)
			{
				BETurret t = goTowerSelected.GetComponent<BETurret>();
				t.SetRangeShow(true);

				if (t.PreviewMode == false)
				{
					UICirclePopup.Show(CircleMenuType.Upgrade, goTowerSelected.transform.position);
				}
			}
		}

		public void ResetCamera()
		{
			GameObject cam = Camera.main.gameObject;
			bl_CameraOrbit camOrbit = cam.GetComponent<bl_CameraOrbit>();
			camOrbit.Reset();
		}

		public TurretUnlock[] turretUnlocks { get; private set; }

		[Serializable]
		public class Permission
		{
			public int TowerId;
			public TowerUpgradeType TowerUpgrade;
		}
		
		[Serializable]
		public class TurretUnlock
		{
			public int id;
			public int level;
		}
	}
}
