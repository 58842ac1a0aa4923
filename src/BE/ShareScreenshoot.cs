using UnityEngine;

public class ShareScreenshoot : MonoBehaviour
{
	public static ShareScreenshoot Instance;

	public Texture2D ScreenShoot;

	void Awake()
	{
		Instance = this;
	}
}
