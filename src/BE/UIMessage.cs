using UnityEngine;

// The quit question of the title scene. The panel hides itself on Awake; Show opens it, yes quits
// the game and no closes it.
public class UIMessage : MonoBehaviour
{
	public static UIMessage instance;

	void Awake()
	{
		instance = this;
		gameObject.SetActive(false);
	}

	public static void Show()
	{
		instance.gameObject.SetActive(true);
	}

	public void OnButtonYes()
	{
		Application.Quit();
	}

	public void OnButtonNo()
	{
		gameObject.SetActive(false);
	}
}
