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
		throw new System.NotImplementedException("issue 8");
	}

	public void ForcedHide()
	{
		gameObject.SetActive(false);
	}
}
