using UnityEngine;
using BE;

// Takes the screenshot that the result screen offers to share, when the mission is won.
public class ShareScreenshoot : MonoBehaviour
{
	public static ShareScreenshoot Instance;

	public Texture2D ScreenShoot;

	void Awake()
	{
		Instance = this;
	}

	void Update()
	{
		if (ScreenShoot == null && SceneGame.instance.StageClear)
			ScreenShoot = new Texture2D(Screen.width, Screen.height) { name = "Screenshot" };
	}
}
