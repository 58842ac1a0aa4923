using System.Collections.Generic;
using UnityEngine;

namespace BE
{
	// Game settings and stage progress. Prices and costs are set by the scene's data; progress
	// (active, cleared and starred missions, run count, tutorial flag) is kept in PlayerPrefs.
	public class BESetting
	{
		public static BESetting instance = new BESetting();

		public static int ActiveSceneID;
		public static int SceneClearCount;
		public static Dictionary<int, int> SceneScore = new Dictionary<int, int>();
		public static int StageRunCount;
		public static int ShowInstruction = 100;

		public static int PriceRetry = 10;
		public static int PriceSupport = 5;
		public static int PriceSupportPack = 20;
		public static int SupportPackCount = 5;
		public static float StarCost = 10;
		public static int WinWaveCost = 5;
		public static int WinWaveHardCost = 10;
		public static int WinWaveInsaneCost = 15;
		public static int LooseWaveCost = 2;
		public static int LooseWaveHardCost = 4;
		public static int LooseWaveInsaneCost = 6;
		public static float DoublerMult = 2;
		public static int HintCount = 4;

		static BESetting()
		{
			Load();
		}

		public static void Save()
		{
			PlayerPrefs.SetInt("ActiveSceneID", ActiveSceneID);
			PlayerPrefs.SetInt("SceneClearCount", SceneClearCount);
			PlayerPrefs.SetInt("StageRunCount", StageRunCount);
			PlayerPrefs.SetInt("ShowInstruction", ShowInstruction);
			List<string> scores = new List<string>();
			foreach (KeyValuePair<int, int> score in SceneScore)
			{
				scores.Add(score.Key + ":" + score.Value);
			}
			PlayerPrefs.SetString("SceneScore", string.Join(",", scores.ToArray()));
			PlayerPrefs.Save();
		}

		// Every mission of the database gets a score entry, 0 when it has none saved.
		public static void Load()
		{
			ActiveSceneID = PlayerPrefs.GetInt("ActiveSceneID", 0);
			SceneClearCount = PlayerPrefs.GetInt("SceneClearCount", 0);
			StageRunCount = PlayerPrefs.GetInt("StageRunCount", 0);
			ShowInstruction = PlayerPrefs.GetInt("ShowInstruction", 100);
			SceneScore.Clear();
			string scores = PlayerPrefs.GetString("SceneScore");
			foreach (string score in scores.Split(','))
			{
				string[] pair = score.Split(':');
				if (pair.Length == 2)
					SceneScore[int.Parse(pair[0])] = int.Parse(pair[1]);
			}
			if (TDDatabase.instance != null)
			{
				foreach (SceneType scene in TDDatabase.instance.Scenes)
				{
					if (!SceneScore.ContainsKey(scene.id))
						SceneScore[scene.id] = 0;
				}
			}
		}

		public static int getCurrentSceneStarsCount()
		{
			int stars;
			SceneScore.TryGetValue(ActiveSceneID, out stars);
			return stars;
		}

		// SceneClearCount counts the missions cleared in order: clearing id n makes it at least n + 1.
		public static void SetLevelClearInfo()
		{
			if (SceneClearCount <= ActiveSceneID)
				SceneClearCount = ActiveSceneID + 1;
			Save();
		}

		public static void SetStageStar(int stars)
		{
			SceneScore[ActiveSceneID] = stars;
			Save();
		}

		public static void SetCreditsForWin(int credits)
		{
			PlayerInfo.Instance.Credits += credits;
		}

		public static void SetCreditsForFail(int credits)
		{
			PlayerInfo.Instance.Credits += credits;
		}

		// Moves a UI element by as much as its rectangle sticks out of the screen.
		public void MakeUIInsideScreen(Transform tr)
		{
			Vector3[] corners = new Vector3[4];
			(tr as RectTransform).GetWorldCorners(corners);
			Vector3 shift = Vector3.zero;
			shift.x = Mathf.Max(0, -corners[0].x) - Mathf.Max(0, corners[2].x - Screen.width);
			shift.y = Mathf.Max(0, -corners[0].y) - Mathf.Max(0, corners[2].y - Screen.height);
			tr.position += shift;
		}

		// Puts the element on the screen point of worldPos, kept inside the screen.
		public void MakeEnemyIndicatorInsideScreen(Vector3 worldPos, RectTransform rt)
		{
			Vector3 pos = Camera.main.WorldToScreenPoint(worldPos);
			pos.z = 0;
			rt.position = pos;
			MakeUIInsideScreen(rt);
		}
	}
}
