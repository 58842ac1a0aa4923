using System;
using UnityEngine;
using UnityEngine.UI;

namespace BE
{
	// A tween of an object's local scale or of its Graphic's alpha, run in real time so it also plays
	// while the game is frozen. It starts after delay, eases by method, calls onFinish at the end and
	// removes itself.
	public class BETween : MonoBehaviour
	{
		public BETweenMethod method;
		public float delay;
		public Action onFinish;

		float duration;
		float startTime;
		bool isAlpha;
		Vector3 scaleFrom;
		Vector3 scaleTo;
		float alphaFrom;
		float alphaTo;

		public static BETween scale(GameObject go, float duration, Vector3 from, Vector3 to)
		{
			BETween tween = Create(go, duration);
			tween.scaleFrom = from;
			tween.scaleTo = to;
			go.transform.localScale = from;
			return tween;
		}

		public static BETween alpha(GameObject go, float duration, float alpha)
		{
			BETween tween = Create(go, duration);
			tween.isAlpha = true;
			tween.alphaFrom = go.GetComponent<Graphic>().color.a;
			tween.alphaTo = alpha;
			return tween;
		}

		static BETween Create(GameObject go, float duration)
		{
			BETween tween = go.AddComponent<BETween>();
			tween.duration = duration;
			tween.startTime = Time.realtimeSinceStartup;
			return tween;
		}

		void Update()
		{
			float t = (Time.realtimeSinceStartup - startTime - delay) / duration;
			if (t < 0)
				return;
			t = Mathf.Min(t, 1);
			float e = Ease(t);
			if (isAlpha)
			{
				Graphic graphic = GetComponent<Graphic>();
				Color color = graphic.color;
				color.a = alphaFrom + (alphaTo - alphaFrom) * e;
				graphic.color = color;
			}
			else
			{
				transform.localScale = scaleFrom + (scaleTo - scaleFrom) * e;
			}
			if (t >= 1)
			{
				Destroy(this);
				if (onFinish != null)
					onFinish();
			}
		}

		float Ease(float t)
		{
			const float c1 = 1.70158f;
			const float c3 = c1 + 1;
			switch (method)
			{
				case BETweenMethod.easeInBack:
					return c3 * t * t * t - c1 * t * t;
				case BETweenMethod.easeOutBack:
					return 1 + c3 * Mathf.Pow(t - 1, 3) + c1 * Mathf.Pow(t - 1, 2);
				default:
					return 1 - (1 - t) * (1 - t);
			}
		}
	}
}
