using UnityEngine;
using UnityEngine.UI;

// The main menu's message box: a title and a message in a panel the player closes.
public class MessageBox : MonoBehaviour
{
	public static MessageBox Instance;

	public GameObject panel;
	public Text title;
	public Text message;

	void Awake()
	{
		Instance = this;
	}

	public void ShowInfoMessage(string title, string message)
	{
		this.title.text = title;
		this.message.text = message;
		panel.SetActive(true);
	}
}
