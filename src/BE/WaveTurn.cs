using System;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace BE
{
	// A wave: its items spawn together. PrepareRatio runs from 0 to 1 over PrepareTime while the wave
	// is the next one; an AutoStartWave wave starts by itself at 1.
	[Serializable]
	public class WaveTurn
	{
		public WaveTurnItem[] items;
		public bool AutoStartWave = true;
		public float PrepareTime = 20;
		[HideInInspector]
		public float PrepareRatio;
	}

	// Count enemies of EnemyDef EnemyID on path, the first after Delay, then one every Interval seconds.
	[Serializable]
	public class WaveTurnItem
	{
		public int EnemyID;
		public int Count = 1;
		public float Delay;
		public float Interval = 1;
		public BEPath path;
		public GameObject uiNotifier;

		public void SetInfo(GameObject goInfo)
		{
			EnemyDef def = TDDatabase.GetEnemyDef(EnemyID);
			goInfo.transform.Find("Name").GetComponent<Text>().text = ScriptLocalization.Get(def.Name) + " x" + Count;
			goInfo.transform.Find("Explain").GetComponent<Text>().text = ScriptLocalization.Get(def.Explain);
		}
	}
}
