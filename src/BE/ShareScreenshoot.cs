using UnityEngine;

// Holds the screenshot that the result screen offers to share. The renderer is not rebuilt here, so no
// screenshot is taken and the share button stays hidden.
public class ShareScreenshoot : MonoBehaviour
{
	public static ShareScreenshoot Instance;

	public Texture2D ScreenShoot;

	void Awake()
	{
		Instance = this;
	}
}
