using UnityEngine;

public class UIBattleHard : MonoBehaviour
{
	public static UIBattleHard Instance;

	void Awake()
	{
		Instance = this;
	}

	public void OpenShop()
	{
		throw new System.NotImplementedException("issue 8");
	}
}
