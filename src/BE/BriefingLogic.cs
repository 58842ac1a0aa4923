/*
 * Keeps the last awakened briefing panel in Instance; Restore shows it and ForcedHide hides it.
 */
using UnityEngine;

public class BriefingLogic : MonoBehaviour
{
	public static BriefingLogic Instance;

	void Awake()
	{
		Instance = this;
	}

	public void Restore()
	{
		gameObject.SetActive(true);
	}

	public void ForcedHide()
	{
		gameObject.SetActive(false);
	}
}
