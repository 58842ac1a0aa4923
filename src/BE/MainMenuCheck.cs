using UnityEngine;

// Sits in the main menu: a mission loaded after it counts as started from the menu.
public class MainMenuCheck : MonoBehaviour
{
	public static bool fromMenu;

	void Awake()
	{
		fromMenu = true;
	}
}
