using UnityEngine;
using UnityEngine.Purchasing;

// The main menu's difficulty marks and its donate and exchange windows.
public class MenuLogic : MonoBehaviour
{
	public static MenuLogic Instance;

	public GameObject[] modeMarks;
	public GameObject windowDonate;
	public GameObject windowExchange;

	void Awake()
	{
		Instance = this;
	}

	// 0 normal, 1 hard, 2 insane: stored for the mission and shown by its mark.
	public void SetMode(int mode)
	{
		PlayerInfo.Instance.Mode = mode;
		for (int i = 0; i < modeMarks.Length; i++)
			modeMarks[i].SwitchActive(i == mode);
	}

	public void WindowDonateOpen()
	{
		windowDonate.SetActive(true);
	}

	public void WindowExchangeOpen()
	{
		windowExchange.SetActive(true);
	}

	// The donate window sells crystals through the store's billing.
	public void Donate(int crystals)
	{
		Billing.Purchase("crystals_" + crystals, paid => { if (paid) PlayerInfo.Instance.Hard += crystals; });
	}

	// The exchange trades crystals for credits in the game; a pack dearer than the crystals held changes nothing.
	public void Exchange(int crystals, int credits)
	{
		if (PlayerInfo.Instance.Hard < crystals)
			return;
		PlayerInfo.Instance.Hard -= crystals;
		PlayerInfo.Instance.Credits += credits;
	}
}
