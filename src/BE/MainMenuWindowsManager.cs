using UnityEngine;

// Opens, when the main menu starts, the window that NeedWindowOpen names (e.g. "levels"), once.
public class MainMenuWindowsManager : MonoBehaviour
{
	public static string NeedWindowOpen;

	public GameObject[] windows;

	void Start()
	{
		foreach (GameObject window in windows)
			if (string.Equals(window.name, NeedWindowOpen, System.StringComparison.OrdinalIgnoreCase))
				window.SetActive(true);
		NeedWindowOpen = null;
	}
}
