using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BE
{
	// The mission's waves. The next wave's indicators stand at the start of their paths; the wave
	// starts from them (SceneGame.WaveIndicatorClicked) or by itself once its preparation time has
	// run out in game, and each item then spawns its enemies one by one on its path.
	public class BESpawn : MonoBehaviour
	{
		public static BESpawn instance;

		public List<WaveTurn> Waves;
		public GameObject prefIndicator;
		public Transform indicatorRoot;

		int WaveID = 0;
		int itemsSpawning = 0;
		int spawnCount = 0;
		List<GameObject> indicators = new List<GameObject>();

		void Awake()
		{
			instance = this;
		}

		void Start()
		{
			ShowIndicators();
			SceneGame.instance.UpdateWaveText();
		}

		void Update()
		{
			if (!SceneGame.InGame || WaveID >= Waves.Count)
				return;

			WaveTurn wave = Waves[WaveID];
			wave.PrepareRatio = Mathf.Min(1f, wave.PrepareRatio + Time.deltaTime / wave.PrepareTime);
			if (wave.AutoStartWave && wave.PrepareRatio >= 1f)
			{
				// Only an open wave info panel is closed: another modal (the build menu) stays.
				if (GameObject.Find("Canvas/PanelInGame/WaveInfo"))
					SceneGame.instance.hideWaveInfo();
				WaveStart();
				SceneGame.instance.OnWaveStart(WaveID);
			}
		}

		// The number of waves started, so Waves[GetWaveID()] is the next one.
		public int GetWaveID()
		{
			return WaveID;
		}

		public bool CompleteAll()
		{
			return WaveID >= Waves.Count && itemsSpawning == 0;
		}

		public void WaveStart()
		{
			foreach (WaveTurnItem item in Waves[WaveID].items)
			{
				StartCoroutine(SpawnItem(item));
			}
			WaveID++;
			ShowIndicators();
		}

		IEnumerator SpawnItem(WaveTurnItem item)
		{
			itemsSpawning++;
			yield return new WaitForSeconds(item.Delay);
			for (int i = 0; i < item.Count; i++)
			{
				if (i > 0)
					yield return new WaitForSeconds(item.Interval);

				Transform start = item.path.GetStart();
				GameObject go = BEObjectPool.Spawn(TDDatabase.GetEnemyDef(item.EnemyID).prefab, transform, start.position, start.rotation);
				go.name = "Enemy" + (item.EnemyID + 1) + "-" + (++spawnCount);
				BEEnemy enemy = go.GetComponent<BEEnemy>();
				SceneGame.instance.EnemyAdd(enemy);
				enemy.Init(item.path, BESetting.ActiveSceneID, PlayerInfo.Instance.Mode);
			}
			itemsSpawning--;
		}

		// One indicator for each item of the next wave, marked for air and submarine enemies.
		void ShowIndicators()
		{
			foreach (GameObject go in indicators)
			{
				go.SetActive(false);
			}
			if (WaveID >= Waves.Count)
				return;

			WaveTurnItem[] items = Waves[WaveID].items;
			for (int i = 0; i < items.Length; i++)
			{
				if (i == indicators.Count)
				{
					int idx = i;
					GameObject go = Instantiate(prefIndicator, indicatorRoot);
					go.name = "Indicator" + i;
					go.GetComponent<Button>().onClick.AddListener(() => SceneGame.instance.WaveIndicatorClicked(idx));
					indicators.Add(go);
				}
				UIIndicator indicator = indicators[i].GetComponent<UIIndicator>();
				MovType movType = TDDatabase.GetEnemyDef(items[i].EnemyID).prefab.GetComponent<BEEnemy>().eMovType;
				indicator.trObject = items[i].path.GetStart();
				indicator.air.gameObject.SetActive(movType == MovType.Air);
				indicator.submarines.gameObject.SetActive(movType == MovType.Submarine);
				indicators[i].SetActive(true);
				items[i].uiNotifier = indicators[i];
			}
		}
	}
}
