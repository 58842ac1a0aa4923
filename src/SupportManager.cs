/*
 * Singleton that offers at most one support unit per scene when the player has support charges.
 * Start pools the unit and shows the counter panel, and shows the hint only while SupportHintShown
 * is still 0. CallSupport drops the unit from startHeight above the map centre to endHeight over
 * startTime seconds, spends one charge and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using BE;

public class SupportManager : MonoBehaviour
{
	public static SupportManager Instance;
	public GameObject panel;
	public Text countText;
	public GameObject hintPanel;
	public GameObject unit;
	public AudioClip spawnSound;
	public int startHeight = 60;
	public int endHeight = 10;
	public int startTime = 4;
	
	bool spawned;

	void Awake()
	{
		Instance = this;   
	}
	// Use this for initialization
	void Start () {
		if (PlayerInfo.Instance.Support > 0)
		{
			BEObjectPool.CreatePool(unit, 1);
			countText.text = PlayerInfo.Instance.Support.ToString();
			panel.SwitchActive(true);
			// The hint appears only on the first run, because the flag is set to 1 right after
			// showing it.
			bool hint = PlayerInfo.Instance.SupportHintShown == 0;
			hintPanel.SwitchActive(hint);
			if (hint)
				PlayerInfo.Instance.SupportHintShown = 1;
		}
		else
		{
			panel.SwitchActive(false);
		}
	}

	public void CallSupport()
	{
		if (PlayerInfo.Instance.Support > 0 && !spawned)
		{
			spawned = true;
			var o = BEObjectPool.Spawn(unit, MapBorder.Instance.Center + Vector3.up * startHeight);
			var u = o.GetComponent<BE.BEUnit>();
			// The unit is initialized only once it has landed.
			LeanTween.moveY(o, endHeight, startTime).setEase(LeanTweenType.easeOutBack).setOnComplete(() => { u.Init(); });
			if (spawnSound) BEAudioManager.SoundPlay(spawnSound);
			PlayerInfo.Instance.Support --;
			panel.SwitchActive(false);
		}
	}

	public void UpdateCounter()
	{
		countText.text = PlayerInfo.Instance.Support.ToString();
	}
}
