/*
 * Shows the end-of-mission result dialog and settles its rewards. Show(success) freezes the
 * TimeMachine, resets the stars and offer panels, then branches. A victory scores stars, animates
 * the newly earned ones, pays star and wave credits and saves the new score. A defeat pays wave
 * credits and may offer support, a support pack, an ad-based credit bonus or a random hint. The
 * buttons hand off to UILoading, AddEvent tags analytics, and the rewarded-ad callback pays a
 * bonus computed from the credits set during Show.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using BE;
using I2.Loc;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.Advertisements;

namespace BE {

public class UIResult : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. The static Show and other classes reach the dialog through it.
    /// </summary>
    public static UIResult instance = null;

    [SerializeField]
    public Text title;
    [SerializeField]
    public Image[] stars;
    [SerializeField]
    public GameObject ButtonMenu;
    [SerializeField]
    public GameObject ButtonRetry;
    [SerializeField]
    public GameObject ButtonNext;
    [SerializeField]
    public Image Dialog;

    [SerializeField]
    public Text earnedText;

    [SerializeField]
    public Image creditsIcon;
    [SerializeField] public Text buttonExitText;
    [Header("Record")]
    [SerializeField] public GameObject recordPanel;
    [SerializeField] public Text recordText;
    [Header("Sound")]
    [SerializeField]
    public AudioClip LooseSound;

    [SerializeField]
    public AudioClip WinSound;
    [SerializeField]
    public AudioClip battle_star;
    [Header("Sharing")]
    [SerializeField] public Button shareButton;
    [SerializeField] public Image shareImage;

    // Double for rewarded ADS
    public string videoTag = "rewardedVideo";
    /// <summary>
    /// The chances are percentages compared with Random.Range(0, 100), which yields 0 to 99, so 25
    /// means one roll in four succeeds. Each FromLevel value is compared with
    /// BESetting.SceneClearCount using a strict greater-than.
    /// </summary>
    public int doublerChance = 25;
    public int doublerFromLevel = 5;
    /// <summary>
    /// This is the multiplier for the ad bonus: credits 10 with additionMult 2 offer +20.
    /// </summary>
    public int additionMult = 2;

    [Header("Multiplier")]
    [SerializeField] public GameObject doublerPanel;
    [SerializeField] public Text doublerButtonCount;

    public int supportChance = 25;
    public int supportFromLevel = 5;
    [Header("Support")]
    [SerializeField] public GameObject supportPanel;
    [SerializeField] public Text supportButtonCount;

	public int supportPackChance = 25;
	public int supportPackFromLevel = 5;
	[Header("Support pack")]
	[SerializeField] public GameObject supportPackPanel;
	[SerializeField] public Text supportPackButtonCount;
    [SerializeField] public Text supportPackText;

    // Hint
    [Header("Hint")]
    [SerializeField] public GameObject hintPanel;
    [SerializeField] public Text hintText;

    /// <summary>
    /// Set when a victory raised the stored star count. OnButtonNext then requests an ad for the
    /// menu.
    /// </summary>
    private bool newStars = false;

	/// <summary>
	/// Holds the outcome of the last Show. OnButtonMenu and the exit button label depend on it.
	/// </summary>
	public static bool bSuccess;
    public static bool needShow = false;
    /// <summary>
    /// Holds the credits paid by the last Show, which the rewarded-ad callback reuses to compute
    /// the bonus.
    /// </summary>
    ObscuredInt credits = 0;

    // Use this for initialization
    void Awake()
    {
        instance = this;
        gameObject.SetActive(false);
    }

    public void OnButtonMenu()
    {
        // After a victory the menu button behaves like Next and opens the level list.
        if (bSuccess)
        {
            OnButtonNext();
            return;
        }

        BEAudioManager.SoundPlay(6);
        WindowRotator.needShow = true;
        UILoading.instance.ShowAndLoadMenu();
    }

    public void OnButtonRetry()
    {
        BEAudioManager.SoundPlay(6);
        int levelID = BESetting.ActiveSceneID;
        // A retry costs one energy before the level reloads.
        EnergySystem.Energy--;
        if (WindowRotator.Instance && WindowRotator.Instance.ItIsTimeToShowADS())
        {
            WindowRotator.needShowADS = true;
        }
        LoadLevel(levelID);
    }
    public void ShowShareImage()
    {
        instance.gameObject.SetActive(false);
        SharingUI.Instance.Show();
    }

    public void OnButtonNext()
    {
        BEAudioManager.SoundPlay(6);

        // Tells the main menu which window to open after loading.
        MainMenuWindowsManager.NeedWindowOpen = "levels";

        WindowRotator.needShow = true;
        if (newStars)
            WindowRotator.needShowADS = true;
        UILoading.instance.ShowAndLoadMenu();
    }

    private void LoadLevel(int id)
    {
        SceneType sceneData = TDDatabase.GetScene(id);

        // An ID with no scene data is ignored: nothing is saved or loaded.
        if (sceneData != null)
        {
            BESetting.ActiveSceneID = id;
            BESetting.Save();

            UILoading.instance.ShowAndLoad(id);
        }
    }
    public void AddEvent(string eventName, IDictionary<string, object> paramsDictionary)
    {
        SceneType sceneData = TDDatabase.GetScene(BESetting.ActiveSceneID);
        // Dictionary.Add throws on a duplicate key, so callers must not add Mission, Difficulty or
        // Version themselves.
        paramsDictionary.Add("Mission", sceneData.scene);
        paramsDictionary.Add("Difficulty", PlayerInfo.Instance.Mode.ToString());
        paramsDictionary.Add("Version", Application.version);

        UnityEngine.Analytics.Analytics.CustomEvent(eventName, paramsDictionary);
        Debug.Log("Level " + eventName + ": " + sceneData.scene + " Difficulty " + PlayerInfo.Instance.Mode.ToString() + " Version " + Application.version);
    }

    void _Show(bool success)
    {
        // The TimeMachine is frozen first. Every offer panel is then hidden, so at most one can
        // reappear further down.
        TimeMachine.Instance.SetEvent(TimeMachine.EventState.freeze);
        if (doublerPanel)
            doublerPanel.SwitchActive(false);

		if (supportPanel)
			supportPanel.SwitchActive(false);

		if (supportPackPanel)
			supportPackPanel.SwitchActive(false);

        if (hintPanel)
            hintPanel.SwitchActive(false);

		for(int i = 0; i < stars.Length; i++)
		{
			// Every star starts fully transparent; only the stars reached below are made visible.
			stars[i].color = new Color(1f,1f,1f,0f);
		}

		bSuccess = success;

		gameObject.transform.localPosition = Vector3.zero ;
		gameObject.SetActive(true);
		SceneGame.isModalShow = true;

		BETween.scale(this.Dialog.gameObject, 0.2f, new Vector3(0.7f, 0.7f, 0.7f), new Vector3(1f, 1f, 1f)).method = BETweenMethod.easeOutBack;

        recordPanel.SwitchActive(false);

		if(bSuccess)
		{
            if (SoundManager.Instance)
            {
                SoundManager.Instance.PlaySound(WinSound);
            }

			title.text = ScriptLocalization.Get ("VICTORY").ToUpper();
            Dictionary<string, object> paramsDictionary = new Dictionary<string, object>();
            AddEvent("VICTORY", paramsDictionary);

			// Hard always gives 4 stars and insane gives 5; any other mode scores by remaining
			// life. Example with LifeStart 20: life 20 gives 3, life 1 gives 1, and life 5 gives
			// 2.
			int countStars = 0;
			if(PlayerInfo.Instance.Mode == 1) //hard
			{
				countStars = 4;
			}
			else if(PlayerInfo.Instance.Mode == 2) //insane
			{
				countStars = 5;
			}
			else
			{
				int life = (int)SceneGame.Life.Target ();
				if(life == SceneGame.instance.LifeStart) 
				{ 
					countStars = 3; 
				} //normal
				else if(life < 2) 
				{ 
					countStars = 1; 
				} 
				else 
				{ 
					countStars = 2; 
				}
			}

			for(int i = 0; i < stars.Length; i++)
			{
				if (i >= countStars)
					continue;

				// Shown stars are shifted right, by 120 units for up to three stars and by 50 for
				// four; five stay where they are. The shift is added to the current position.
				if(countStars < 4)
				{
					stars[i].transform.localPosition += new Vector3(120,0,0);
				}
				if(countStars == 4)
				{
					stars[i].transform.localPosition += new Vector3(50,0,0);
				}
			}

			bool addedPanel = false;

			float tmpTime = 0.8f;
			// Stars already held from earlier plays appear dimmed at once. Each new star scales
			// and fades in with a sound, on delays starting at 0.8 s and spaced 0.5 s apart.
			// Example: a stored score of 1 and countStars 3 show star 0 dimmed, star 1 at 0.8 s
			// and star 2 at 1.3 s. The record panel grows in together with the first new star.
			for(int i = 0; i < stars.Length; i++)
			{
				if (i >= countStars)
					continue;
					
				if (BESetting.SceneScore [BESetting.ActiveSceneID] > i) {
					stars [i].color = new Color (1f, 1f, 1f, 0.7f);
				} else {
					StartCoroutine (WaitAndPlayStarSound (tmpTime));
					BETween starScaleTween = BETween.scale (stars [i].gameObject, 0.2f, new Vector3 (0.7f, 0.7f, 0.7f), new Vector3 (1f, 1f, 1f));
					starScaleTween.method = BETweenMethod.easeOut;
					starScaleTween.delay = tmpTime;

					BETween starAlphaTween = BETween.alpha (stars [i].gameObject, 0.01f, 1f);
					starAlphaTween.delay = tmpTime;

					if (!addedPanel) {
                        recordPanel.SwitchActive(true);
                        addedPanel = true;

                        recordPanel.transform.localScale = Vector3.zero;
						BETween recordTween = BETween.scale (recordPanel, 0.4f, Vector3.zero, new Vector3 (1f, 1f, 1f));
						recordTween.delay = tmpTime;
					}

					tmpTime += 0.5f;
				}
			}

			//resave points
			int addedCredits = 0;
			// Only a higher star count pays and is saved; an equal or lower result hides the
			// record panel. A first clear, with a stored score of 0, also sets NewMissionPassed.
			if(countStars > BESetting.SceneScore [BESetting.ActiveSceneID])
			{
                if (BESetting.SceneScore[BESetting.ActiveSceneID] == 0)
                {
                    PlayerInfo.Instance.NewMissionPassed = true;
                }

                PlayerInfo.Instance.NewStarsAdded = countStars - BESetting.SceneScore[BESetting.ActiveSceneID];
                newStars = true;

                // Pays StarCost for each newly earned star number. The cast value is halved with
                // integer division, then multiplied by c(c+1) minus s(s+1), where c is the new
                // star count and s the stored score. Example: StarCost 10, stored 1 and new 3 give
                // 5 × (12 − 2) = 50, which is 10 × (2 + 3).
                addedCredits = (int)BESetting.StarCost / 2 * (countStars * (countStars + 1) - BESetting.SceneScore [BESetting.ActiveSceneID] * (BESetting.SceneScore [BESetting.ActiveSceneID] + 1));

				recordText.text = "+" + addedCredits;
                BESetting.SetStageStar (countStars);
            }
            else
            {
                recordPanel.SwitchActive(false);
            }
			credits = addedCredits;

			switch(PlayerInfo.Instance.Mode)
			{
			case 0: //normal
				// Adds (GetWaveID() − 1) times the mode's win wave cost; for example, wave 6 with
				// a cost of 4 adds 20. A mode outside 0 to 2 adds nothing.
				credits += (BESpawn.instance.GetWaveID() - 1) * BESetting.WinWaveCost;
				break;
			case 1: //hard
				credits += (BESpawn.instance.GetWaveID() - 1) * BESetting.WinWaveHardCost;
				break;
			case 2: //insane
				credits += (BESpawn.instance.GetWaveID() - 1) * BESetting.WinWaveInsaneCost;
				break;
			}
            if (PlayerInfo.Instance.CreditsDouble)
            {
                // The doubler multiplies the total and truncates it to int.
                credits = (int)(credits * BESetting.DoublerMult);
            }
            earnedText.text = credits.ToString();
            // A total of zero hides the credits display and saves no credits.
            if (credits > 0)
            {
                creditsIcon.gameObject.SetActive(true);
                earnedText.gameObject.SetActive(true);
                BESetting.SetCreditsForWin(credits);
            }
            else
            {
                recordPanel.SwitchActive(false);
                creditsIcon.gameObject.SetActive(false);
                earnedText.gameObject.SetActive(false);
            }

			// Booty from this mission is added to the total only on victory. It is reset to 0 at
			// the end of Show in either case.
			PlayerInfo.Instance.BootyCount += PlayerInfo.Instance.BootyCountInGame;
            ButtonRetry.gameObject.SetActive(false);
		}
		else
		{
            if (SoundManager.Instance)
            {
                SoundManager.Instance.PlaySound(LooseSound);
            }

            title.text = ScriptLocalization.Get ("DEFEAT").ToUpper();
            ButtonMenu.transform.localPosition = new Vector3(- 75, -110, 0);
            ButtonRetry.transform.localPosition = new Vector3(75, -110, 0); ;

            Dictionary<string, object> paramsDictionary = new Dictionary<string, object>();
            paramsDictionary.Add("Wave", BESpawn.instance.GetWaveID());
            AddEvent("DEFEAT", paramsDictionary);

			// On defeat, credits are (GetWaveID() − 1) times the mode's loss wave cost; for
			// example, wave 4 with a cost of 3 gives 9. A mode outside 0 to 2 keeps the plain
			// GetWaveID() − 1.
			credits = BESpawn.instance.GetWaveID() - 1;

			switch(PlayerInfo.Instance.Mode)
			{
			case 0: //normal
				credits *= BESetting.LooseWaveCost;
				break;
			case 1: //hard
				credits *= BESetting.LooseWaveHardCost;
				break;
			case 2: //insane
				credits *= BESetting.LooseWaveInsaneCost;
				break;
			}
            if (PlayerInfo.Instance.CreditsDouble)
            {
                credits = (int)(credits * BESetting.DoublerMult);
            }
            earnedText.text = credits.ToString();
            creditsIcon.gameObject.SetActive(true);
            earnedText.gameObject.SetActive(true);
            BESetting.SetCreditsForFail(credits);

            // Grants one free support when SupportHintShown is 0, SceneClearCount is above 1 and
            // the wave ID is above 0.
            if (BESpawn.instance.GetWaveID() > 0 && PlayerInfo.Instance.SupportHintShown == 0 && BESetting.SceneClearCount > 1)
            {
                PlayerInfo.Instance.Support++;
            }

            // At most one offer is made per defeat, tried in this order: support, support pack, ad
            // bonus, then hint. Each of the first three needs the clear count above its FromLevel,
            // a wave ID above 0 and a successful chance roll. If a chosen offer's panel is
            // unassigned, nothing is shown and the later offers are not tried.
            if (BESetting.SceneClearCount > supportFromLevel && BESpawn.instance.GetWaveID() > 0 && Random.Range(0, 100) < supportChance)
            {
                if (supportPanel)
                {
                    supportPanel.SwitchActive(true);

                    supportButtonCount.text = BESetting.PriceSupport.ToString();

                    Dictionary<string, object> paramsSupportDictionary = new Dictionary<string, object>();
                    paramsSupportDictionary.Add("Action", "Offered");
                    AddEvent("CallSupport", paramsSupportDictionary);
                }
			}
			else if (BESetting.SceneClearCount > supportPackFromLevel && BESpawn.instance.GetWaveID() > 0 && Random.Range(0, 100) < supportPackChance)
			{
				if (supportPackPanel)
				{
					supportPackPanel.SwitchActive(true);

					supportPackButtonCount.text = BESetting.PriceSupportPack.ToString();
                    supportPackText.text = string.Format(ScriptLocalization.Get("HELP_PACK_DESC"), BESetting.SupportPackCount);

                    Dictionary<string, object> paramsSupportPackDictionary = new Dictionary<string, object>();
                    paramsSupportPackDictionary.Add("Action", "Offered");
                    AddEvent("CallSupportPack", paramsSupportPackDictionary);
                }
			}
			else if (!PlayerInfo.Instance.CreditsDouble && BESetting.SceneClearCount > doublerFromLevel && !PlayerInfo.Instance.IapConsume && BESpawn.instance.GetWaveID() > 0 && BESpawn.instance.GetWaveID() > BESpawn.instance.Waves.Count / 2f && Random.Range(0, 100) < doublerChance && Advertisement.IsReady(videoTag))
			{
                if (doublerPanel)
                {
                    doublerPanel.SwitchActive(true);

                    doublerButtonCount.text = "+" + (credits * additionMult).ToString();

                    Dictionary<string, object> paramsDoublerDictionary = new Dictionary<string, object>();
                    paramsDoublerDictionary.Add("Action", "Offered");
                    AddEvent("DoubleRewardADS", paramsDoublerDictionary);
                }
            }
            else if (hintPanel)
            {
                hintPanel.SwitchActive(true);
                // Random.Range with int bounds excludes the maximum, so this picks from HINT_1 to
                // HINT_ followed by HintCount.
                hintText.text = ScriptLocalization.Get("Hint/HINT_" + Random.Range(1, BESetting.HintCount + 1).ToString());
            }
        }

        buttonExitText.text = ScriptLocalization.Get(bSuccess ? "CONTINUE" : "LEAVE").ToUpper();

        AbilityManager.Instance.HideAll();

        // Sharing is offered only on victory with a captured screenshot. The sprite uses the whole
        // texture, with its pivot near the bottom centre.
        shareButton.gameObject.SetActive(success && ShareScreenshoot.Instance.ScreenShoot != null);
        if (success && ShareScreenshoot.Instance.ScreenShoot != null) 
        {
            shareImage.sprite = Sprite.Create(ShareScreenshoot.Instance.ScreenShoot, new Rect(0f, 0f, ShareScreenshoot.Instance.ScreenShoot.width, ShareScreenshoot.Instance.ScreenShoot.height), new Vector2(0.5f, 0.05f), 100.0f);
        }
        PlayerInfo.Instance.BootyCountInGame = 0;
    }

    public void ShowRewardedAd()
    {
        // Does nothing when the video is not ready.
        if (Advertisement.IsReady(videoTag))
        {
            var options = new ShowOptions {
                resultCallback = HandleShowResult
            };

            Advertisement.Show(videoTag, options);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");

                // Passes the base credits plus the bonus: 10 credits with additionMult 2 send 30
                // and show 30 as earned. Skipped or failed ads pay nothing and leave the panel
                // open.
                BESetting.SetCreditsForFail(credits + credits * additionMult);
                earnedText.text = (credits + credits * additionMult).ToString();

                doublerPanel.SwitchActive(false);

                WindowRotator.Instance.RewardedADSShown();
                Dictionary<string, object> paramsDictionary = new Dictionary<string, object>();
                paramsDictionary.Add("Action", "Used");
                AddEvent("DoubleRewardADS", paramsDictionary);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }

	public static void Show(bool success)
	{
		instance._Show(success);
	}

    IEnumerator WaitAndPlayStarSound(float waitTime)
	{
        // Waits in unscaled real time before playing the star sound.
        yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(waitTime));
        if (SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(battle_star);
        }
	}

    public void BuySupport()
    {
        // Without enough Hard, the shop opens and nothing is bought. Otherwise the price is
        // deducted, one support is added and the counter is refreshed.
        if (PlayerInfo.Instance.Hard < BESetting.PriceSupport)
        {
            UIBattleHard.Instance.OpenShop();
            return;
        }

        PlayerInfo.Instance.Hard -= BESetting.PriceSupport;
        PlayerInfo.Instance.Support++;
        supportPanel.SwitchActive(false);
        SupportManager.Instance.UpdateCounter();
    }

	public void BuySupportPack()
	{
		// Follows the same flow as BuySupport but grants SupportPackCount supports at the pack
		// price.
		if (PlayerInfo.Instance.Hard < BESetting.PriceSupportPack)
		{
			UIBattleHard.Instance.OpenShop();
			return;
		}

		PlayerInfo.Instance.Hard -= BESetting.PriceSupportPack;
		PlayerInfo.Instance.Support += BESetting.SupportPackCount;
		supportPackPanel.SwitchActive(false);
		SupportManager.Instance.UpdateCounter();
	}
}

static public class CoroutineUtilities
{
    /// <summary>
    /// Yields one frame at a time until delay seconds of Time.realtimeSinceStartup have passed, so
    /// Time.timeScale does not affect it. The outer loop runs once because of the break.
    /// </summary>
    static public IEnumerator WaitForRealTime(float delay)
    {
        while (true)
        {
            float pauseEndTime = Time.realtimeSinceStartup + delay;
            while (Time.realtimeSinceStartup < pauseEndTime)
            {
                yield return 0;
            }
            break;
        }
    }
}

}
