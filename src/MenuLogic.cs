using UnityEngine;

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
}
