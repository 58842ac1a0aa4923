using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace BE
{
	// A counter shown in texts: changes set its target, clamped to min..max, and Update moves the
	// shown value toward the target a fifth of the way each frame, at least 1.
	public class BENumber
	{
		public enum IncType
		{
			VALUE = 0,
		}

		double min;
		double max;
		double current;
		double target;
		List<Text> uiTexts = new List<Text>();

		public BENumber(BENumber.IncType type, double min, double max, double current)
		{
			this.min = min;
			this.max = max;
			this.current = current;
			target = current;
		}

		public void AddUIText(Text ui)
		{
			uiTexts.Add(ui);
			ui.text = ((long)current).ToString();
		}

		public void ChangeTo(double target)
		{
			this.target = Math.Min(max, Math.Max(min, target));
		}

		public void ChangeDelta(double delta)
		{
			ChangeTo(target + delta);
		}

		public double Target()
		{
			return target;
		}

		public void Update()
		{
			if (current == target)
				return;
			double step = Math.Max(1, Math.Abs(target - current) * 0.2);
			current = target > current ? Math.Min(target, current + step) : Math.Max(target, current - step);
			foreach (Text ui in uiTexts)
			{
				ui.text = ((long)current).ToString();
			}
		}
	}
}
