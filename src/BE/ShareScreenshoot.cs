using UnityEngine;
using BE;

// Holds the screenshot that the result screen offers to share: the screen is captured once the mission
// is won, before the result screen shows.
public class ShareScreenshoot : MonoBehaviour
{
	public static ShareScreenshoot Instance;

	public Texture2D ScreenShoot;

	void Awake()
	{
		Instance = this;
	}

	void LateUpdate()
	{
		if (ScreenShoot == null && SceneGame.instance.StageClear)
			ScreenShoot = ScreenCapture.CaptureScreenshotAsTexture();
	}
}
