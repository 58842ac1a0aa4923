using UnityEngine;

// A hint panel: Show puts it up for duration seconds of real time.
public class Tooltip : MonoBehaviour
{
	public float duration = 2;

	float hideTime;

	public void Show()
	{
		gameObject.SetActive(true);
		hideTime = Time.realtimeSinceStartup + duration;
	}

	void Update()
	{
		if (Time.realtimeSinceStartup >= hideTime)
			gameObject.SetActive(false);
	}
}
