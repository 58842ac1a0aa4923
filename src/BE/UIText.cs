using UnityEngine;
using UnityEngine.UI;

namespace BE
{
	// A text that pops up where it is put (e.g. the early-start bonus), rises for showTime seconds
	// while enabled, then clears and disables itself.
	public class UIText : MonoBehaviour
	{
		public float showTime = 1.5f;
		public float riseSpeed = 40f;

		float age;

		public void ShowText(string text)
		{
			GetComponent<Text>().text = text;
			age = 0;
		}

		void Update()
		{
			age += Time.deltaTime;
			transform.position += Vector3.up * riseSpeed * Time.deltaTime;
			if (age > showTime)
			{
				GetComponent<Text>().text = "";
				enabled = false;
			}
		}
	}
}
