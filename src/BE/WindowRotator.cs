using UnityEngine;

public class WindowRotator : MonoBehaviour
{
	public static WindowRotator Instance;
	public static bool needShow;
	public static bool needShowADS;

	void Awake()
	{
		Instance = this;
	}

	public bool ItIsTimeToShowADS()
	{
		throw new System.NotImplementedException("issue 8");
	}

	public void RewardedADSShown()
	{
		throw new System.NotImplementedException("issue 8");
	}
}
