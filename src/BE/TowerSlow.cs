using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BE
{
	// Puts its effects (EffectSource, e.g. a slow) on the enemies within range while they stay inside
	// and takes them off as they leave; in PreviewMode (still being placed) it touches nothing.
	// RangeShow shows the range object.
	public class TowerSlow : EffectSource
	{
		public float range = 5f;
		public GameObject rangeObject;
		public bool PreviewMode;

		List<BEEnemy> inside = new List<BEEnemy>();

		public bool RangeShow
		{
			get { return rangeObject.activeSelf; }
			set { rangeObject.SetActive(value); }
		}

		void Update()
		{
			List<BEEnemy> now = PreviewMode ? new List<BEEnemy>() : Physics.OverlapSphere(transform.position, range)
				.Where(x => x.tag == "Enemy").Select(x => x.GetComponent<BEEnemy>()).ToList();
			foreach (BEEnemy enemy in inside.Except(now))
				foreach (BEEnemy.UnitEffect effect in effects)
					enemy.RemoveEffect(effect);
			foreach (BEEnemy enemy in now.Except(inside))
				foreach (BEEnemy.UnitEffect effect in effects)
					enemy.AddEffect(effect);
			inside = now;
		}
	}
}
