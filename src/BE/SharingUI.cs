using UnityEngine;

public class SharingUI : MonoBehaviour
{
	public static SharingUI Instance;

	void Awake()
	{
		Instance = this;
	}

	public void Show()
	{
		throw new System.NotImplementedException("issue 8");
	}
}
