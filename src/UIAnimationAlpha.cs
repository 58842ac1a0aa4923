using UnityEngine;
using UnityEngine.UI;

// Pulses the alpha of the graphic beside it between 0.5 and 1 while enabled.
public class UIAnimationAlpha : MonoBehaviour
{
	public float speed = 1f;

	void Update()
	{
		Graphic graphic = GetComponent<Graphic>();
		Color color = graphic.color;
		color.a = 0.5f + 0.5f * Mathf.Abs(Mathf.Sin(Time.time * speed));
		graphic.color = color;
	}
}
