using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

// The in-battle shop of hard currency, opened when an offer costs more than the player has. Each pack
// is sold through billing: a paid one adds its amount and marks the player as a buyer (IapConsume).
public class UIBattleHard : MonoBehaviour
{
	public static UIBattleHard Instance;

	public string[] products;
	public int[] amounts;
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

	public void Buy(int pack)
	{
		Billing.Purchase(products[pack], paid => {
			if (!paid)
				return;
			PlayerInfo.Instance.Hard += amounts[pack];
			PlayerInfo.Instance.IapConsume = true;
			hardText.text = PlayerInfo.Instance.Hard.ToString();
		});
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
