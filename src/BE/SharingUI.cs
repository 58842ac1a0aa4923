using UnityEngine;
using UnityEngine.UI;
using BE;

// The sharing window the result screen opens: the victory's screenshot; closing it goes back to the
// result screen.
public class SharingUI : MonoBehaviour
{
	public static SharingUI Instance;

	public Image image;

	void Awake()
	{
		Instance = this;
		gameObject.SetActive(false);
	}

	public void Show()
	{
		image.sprite = UIResult.instance.shareImage.sprite;
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
		UIResult.instance.gameObject.SetActive(true);
	}
}
