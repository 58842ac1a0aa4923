using UnityEngine;

// Pulses the scale of its object between 1 and 1 + amount while enabled (the achievements button while a
// reward waits); disabled, the object is back at scale 1.
public class UIAnimationScale : MonoBehaviour
{
	public float speed = 4f;
	public float amount = 0.15f;

	void Update()
	{
		transform.localScale = Vector3.one * (1f + amount * Mathf.Abs(Mathf.Sin(Time.time * speed)));
	}

	void OnDisable()
	{
		transform.localScale = Vector3.one;
	}
}
