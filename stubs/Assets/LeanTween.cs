// Stand-in for the LeanTween asset: tweens are advanced each frame by one hidden "~LeanTween" object that survives scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
	linear,
	easeOutBack,
	easeInOutCubic,
	easeInOutSine
}

public class LTDescr
{
	internal GameObject target;
	internal float time;
	internal float passed;
	internal Action<float> apply;
	internal LeanTweenType ease = LeanTweenType.linear;
	internal bool pingPong;
	internal Action onComplete;

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	public LTDescr setLoopPingPong()
	{
		pingPong = true;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	// Moves the tween on by dt; answers true once it has finished.
	internal bool Step(float dt)
	{
		passed += dt;
		float t = time > 0f ? passed / time : 1f;
		if (pingPong)
		{
			t %= 2f;
			if (t > 1f)
				t = 2f - t;
		}
		else if (t > 1f)
			t = 1f;
		apply(Ease(t));
		return !pingPong && t >= 1f;
	}

	float Ease(float t)
	{
		switch (ease)
		{
			case LeanTweenType.easeOutBack:
				const float s = 1.70158f;
				t -= 1f;
				return t * t * ((s + 1f) * t + s) + 1f;
			case LeanTweenType.easeInOutCubic:
				return t < 0.5f ? 4f * t * t * t : 1f - (float)Math.Pow(2f - 2f * t, 3) / 2f;
			case LeanTweenType.easeInOutSine:
				return (1f - (float)Math.Cos(Math.PI * t)) / 2f;
		}
		return t;
	}
}

public class LeanTween : MonoBehaviour
{
	static List<LTDescr> tweens = new List<LTDescr>();
	static LeanTween runner;

	static LTDescr Add(GameObject gameObject, float time, Action<float> apply)
	{
		if (runner == null)
		{
			GameObject go = new GameObject("~LeanTween");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTween>();
		}
		LTDescr d = new LTDescr { target = gameObject, time = time, apply = apply };
		tweens.Add(d);
		return d;
	}

	void Update()
	{
		foreach (LTDescr d in tweens.ToArray())
		{
			if (d.target == null)
				tweens.Remove(d);
			else if (d.Step(Time.deltaTime))
			{
				tweens.Remove(d);
				if (d.onComplete != null)
					d.onComplete();
			}
		}
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float t)
	{
		return a + (b - a) * t;
	}

	/// <summary>
	/// Each start value here is read when the tween is created; LeanTween reads it on the tween's
	/// first update, so a move made in between is overwritten here.
	/// </summary>
	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		Transform tr = gameObject.transform;
		float from = tr.localPosition.x;
		return Add(gameObject, time, e => { Vector3 p = tr.localPosition; p.x = from + (to - from) * e; tr.localPosition = p; });
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		Transform tr = gameObject.transform;
		float from = tr.localPosition.y;
		return Add(gameObject, time, e => { Vector3 p = tr.localPosition; p.y = from + (to - from) * e; tr.localPosition = p; });
	}

	public static LTDescr moveY(GameObject gameObject, float to, float time)
	{
		Transform tr = gameObject.transform;
		float from = tr.position.y;
		return Add(gameObject, time, e => { Vector3 p = tr.position; p.y = from + (to - from) * e; tr.position = p; });
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		Transform tr = gameObject.transform;
		Vector3 from = tr.localScale;
		return Add(gameObject, time, e => tr.localScale = Lerp(from, to, e));
	}

	public static LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time)
	{
		Transform tr = gameObject.transform;
		Quaternion from = tr.localRotation;
		return Add(gameObject, time, e => tr.localRotation = from * Quaternion.AngleAxis(add * e, axis));
	}

	// Like LeanTween, colours the renderers' materials of the object and its children (and any UI graphics).
	public static LTDescr color(GameObject gameObject, Color to, float time)
	{
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
		Graphic[] graphics = gameObject.GetComponentsInChildren<Graphic>();
		Color[] rFrom = Array.ConvertAll(renderers, r => r.material.color);
		Color[] gFrom = Array.ConvertAll(graphics, g => g.color);
		return Add(gameObject, time, e =>
		{
			for (int i = 0; i < renderers.Length; i++)
				if (renderers[i] != null)
					renderers[i].material.color = Color.Lerp(rFrom[i], to, e);
			for (int i = 0; i < graphics.Length; i++)
				if (graphics[i] != null)
					graphics[i].color = Color.Lerp(gFrom[i], to, e);
		});
	}
}
