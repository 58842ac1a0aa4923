using UnityEngine;
using UnityEngine.Advertisements;

// Ads between missions: a scene that starts after a result asked for one (needShowADS) shows an
// interstitial when its time has come, at most one every adsInterval seconds, a rewarded ad counting
// as one. needShow marks a return to the menu from a result.
public class WindowRotator : MonoBehaviour
{
	public static WindowRotator Instance;
	public static bool needShow;
	public static bool needShowADS;

	public string videoTag = "video";
	public float adsInterval = 180;

	static float lastADS = float.MinValue;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		if (needShowADS && ItIsTimeToShowADS())
		{
			Advertisement.Show(videoTag, null);
			lastADS = Time.realtimeSinceStartup;
		}
		needShowADS = false;
	}

	public bool ItIsTimeToShowADS()
	{
		return Time.realtimeSinceStartup - lastADS >= adsInterval && Advertisement.IsReady(videoTag);
	}

	public void RewardedADSShown()
	{
		lastADS = Time.realtimeSinceStartup;
	}
}
