using UnityEngine;
using UnityEngine.UI;

// The in-battle shop of hard currency, opened when an offer costs more than the player has.
public class UIBattleHard : MonoBehaviour
{
	public static UIBattleHard Instance;

	public Text hardText;

	void Awake()
	{
		Instance = this;
		gameObject.SetActive(false);
	}

	public void OpenShop()
	{
		gameObject.SetActive(true);
		hardText.text = PlayerInfo.Instance.Hard.ToString();
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
