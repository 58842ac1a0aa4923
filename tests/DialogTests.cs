/*
 * Checks the in-game dialogs of Mission1 and Mission2: pause and options, the restart and exit
 * confirms, the tutorial, the retry offer after a defeat, and the result screen's offers and
 * buttons. Tests click paths under the Option, Tutorial and Result roots and read visibility
 * through Active. Defeats are forced by Lose, which first seeds UnityEngine.Random so that the
 * retry offer's coin flip comes out as asked. Tests that switch Advertisement.TestReady,
 * TestResult or Billing.TestPaid set them back in finally, so later tests see them off.
 */
using System.Linq;
using BE;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("engine")]
public class DialogTests : PlayerTest
{
	const string Option = "Canvas/UIOption/Dialog/", Tutorial = "Canvas/UIInstruction/Dialog/", Result = "Canvas/UIResult/Dialog/";
	/// <summary>
	/// Two clicks call one wave, so StartWaves clicks four times for two waves, and the retry test
	/// later clicks twice for one more.
	/// </summary>
	const string Indicator0 = "click Canvas/PanelInGame/Indicators/Indicator0";

	static bool Active(string path)
	{
		// activeInHierarchy is false when any parent is inactive, unlike the activeSelf checks in
		// the other test classes.
		return Engine.FindPath(path).gameObject.activeInHierarchy;
	}

	// Mission2 with its first two waves called (of three, so past half once the second runs).
	static void StartWaves()
	{
		Player.Host.Start("Mission2");
		Exec(Indicator0, Indicator0, Indicator0, Indicator0);
	}

	// A defeat now, the retry offer's 50% roll coming out as asked.
	static void Lose(bool offer)
	{
		int seed = 0;
		// Tries seeds 1, 2, ... until the first Range(0, 2) under that seed matches offer (1 means
		// an offer). E.g. if seed 1 draws 0 and offer is true, seed 2 is tried next.
		do UnityEngine.Random.InitState(++seed); while ((UnityEngine.Random.Range(0, 2) > 0) != offer);
		// Reseeds with the winning seed because the check above used up its first draw, so the
		// game's roll repeats that value.
		UnityEngine.Random.InitState(seed);
		// Life is emptied before the defeat is reported; after a bought retry the test expects it
		// back at 1.
		SceneGame.Life.ChangeTo(0);
		SceneGame.instance.GameEnd(false);
		Exec("wait 0.1");
	}

	[Fact]
	public void PauseFreezesTimeAndContinueOrEscapeResumes()
	{
		Player.Host.Start("Mission1");
		Exec("click Canvas/PanelInGame/ButtonPause", "wait 2");
		Assert.True(Active("Canvas/UIOption"));
		Assert.Equal(0, Time.timeScale);
		// With timeScale 0 game time stands still, so after a 2 second wait Time.time is still
		// under 0.1.
		Assert.True(Time.time < 0.1f);
		Exec("click " + Option + "ButtonContinue");
		Assert.False(Active("Canvas/UIOption"));
		Assert.Equal(1, Time.timeScale);
		// Escape toggles the dialog: the first press opens it, the second closes it and restores
		// timeScale 1, and the third opens it again.
		Exec("key Escape", "wait 0.1");
		Assert.True(Active("Canvas/UIOption"));
		Exec("key Escape", "wait 0.1");
		Assert.Equal(1, Time.timeScale);
		Exec("key Escape");
		Assert.True(Active("Canvas/UIOption"));
	}

	[Fact]
	public void SoundAndMusicTogglesSurviveARestartOfThePlayer()
	{
		Player.Host.Start("Mission1");
		Exec("click Canvas/PanelInGame/ButtonPause", "click " + Option + "ToggleSound", "click " + Option + "ToggleMusic");
		// The second Start reloads the mission, yet sound stays off and music muted, and the Off
		// marks show it; one more click on the music toggle unmutes.
		Player.Host.Start("Mission1");
		Assert.False(SoundManager.Instance.SoundEnabled);
		Assert.True(SoundManager.Instance.music.mute);
		Exec("click Canvas/PanelInGame/ButtonPause");
		Assert.True(Active(Option + "ToggleSound/Off"));
		Assert.True(Active(Option + "ToggleMusic/Off"));
		Exec("click " + Option + "ToggleMusic");
		Assert.False(SoundManager.Instance.music.mute);
	}

	[Fact]
	public void RestartAndExitGoThroughTheConfirm()
	{
		Player.Host.Start("Mission1");
		SceneGame first = SceneGame.instance;
		Exec("click Canvas/PanelInGame/ButtonPause", "click " + Option + "ButtonRestart");
		// Restart first shows a confirm that hides the exit button; No returns to the dialog and
		// keeps the same SceneGame.
		Assert.True(Active(Option + "Confirm"));
		Assert.False(Active(Option + "ButtonExit"));
		Exec("click " + Option + "Confirm/ButtonNo");
		Assert.True(Active(Option + "ButtonRestart"));
		Assert.Same(first, SceneGame.instance);
		Exec("click " + Option + "ButtonRestart", "click " + Option + "Confirm/ButtonYes", "wait 0.1");
		// Yes reloads: there is a new SceneGame, energy reads 9 and time runs again.
		Assert.NotSame(first, SceneGame.instance);
		Assert.Equal(9, EnergySystem.Energy);
		Assert.Equal(1, Time.timeScale);
		Exec("click Canvas/PanelInGame/ButtonPause", "click " + Option + "ButtonExit", "click " + Option + "Confirm/ButtonYes");
		// Exit confirmed with Yes leaves for the Stage menu scene.
		Assert.Equal("Stage", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TutorialPagesThroughAndStoresShowAlways()
	{
		Player.Host.Start("Mission1");
		Exec("click Canvas/PanelInGame/ButtonHelp");
		Assert.True(Active(Tutorial + "Page1"));
		Assert.False(Active("Canvas/PanelInGame"));
		Exec("click " + Tutorial + "ButtonNext", "click " + Tutorial + "ButtonNext");
		Assert.True(Active(Tutorial + "Page3"));
		// Page3 has no Skip button, and its ButtonGotIt closes the tutorial, brings back the
		// in-game panel and clears isModalShow.
		Assert.False(Active(Tutorial + "ButtonSkip"));
		Exec("click " + Tutorial + "ToggleShowAlways", "click " + Tutorial + "ButtonGotIt");
		Assert.False(Active("Canvas/UIInstruction"));
		Assert.True(Active("Canvas/PanelInGame"));
		Assert.False(SceneGame.isModalShow);
		Exec("click Canvas/PanelInGame/ButtonHelp");
		Assert.True(Active(Tutorial + "Page1"));
		Exec("click " + Tutorial + "ButtonSkip");
		Assert.False(Active("Canvas/UIInstruction"));
		Player.Host.Start("Mission1");
		// Unchecking ShowAlways is kept: after a reload ShowInstruction is 0 and the toggle starts
		// off.
		Assert.Equal(0, BESetting.ShowInstruction);
		Assert.False(Engine.FindPath(Tutorial + "ToggleShowAlways").GetComponent<UnityEngine.UI.Toggle>().isOn);
	}

	[Fact]
	public void RetryOfferOpensTheShopWhenShortAndBoughtResumesWithOneLifeAndImmunity()
	{
		StartWaves();
		// An earlier fail in the session is what allows the offer; the refusal test shows that
		// without it none appears.
		PlayerInfo.Instance.SessionFails = 1;
		// Waiting 13 seconds lets the second wave run, so the offer reports wave 2 of 3.
		Exec("wait 13");
		Lose(true);
		Assert.True(Active("Canvas/UIResultRetry"));
		Assert.Contains("wave 2 of 3", Exec("text Canvas/UIResultRetry"));
		Exec("click Canvas/UIResultRetry/Dialog/ButtonBuy");
		Assert.True(Active("Canvas/UIBattleHard"));
		// With no crystals Buy opens the battle shop; the pack prints unpaid because
		// Billing.TestPaid is off, Hard stays 0, and closing returns to the offer.
		Assert.Contains("unpaid", Exec("click Canvas/UIBattleHard/ButtonPack1", "click Canvas/UIBattleHard/ButtonClose"));
		Assert.Equal(0, PlayerInfo.Instance.Hard);
		Assert.True(Active("Canvas/UIResultRetry"));

		PlayerInfo.Instance.Hard = 15;
		int mobs = SceneGame.instance.activeMobs.Count;
		Exec("click Canvas/UIResultRetry/Dialog/ButtonBuy", "wait 4");
		// With 15 crystals the retry costs 10 (15 - 5 = 5); it closes the offer, thins the active
		// mobs and resumes at 1 life.
		Assert.Equal(5, PlayerInfo.Instance.Hard);
		Assert.False(Active("Canvas/UIResultRetry"));
		Assert.True(SceneGame.instance.activeMobs.Count < mobs);
		Assert.Equal(1, SceneGame.Life.Target());
		// The continued game is lost within 20 seconds, and this time the result screen titles it
		// DEFEAT.
		Exec("wait 20");
		Assert.Contains("DEFEAT", Exec("text " + Result + "Title"));
	}

	[Fact]
	public void RetryOfferRefusedShowsTheResultAndNoOfferWithoutAnEarlierFail()
	{
		StartWaves();
		PlayerInfo.Instance.SessionFails = 1;
		Lose(true);
		Exec("click Canvas/UIResultRetry/Dialog/ButtonClose");
		Assert.True(Active("Canvas/UIResult"));
		Assert.False(Active("Canvas/UIResultRetry"));

		// With no earlier fail the defeat goes straight to the result screen even though the roll
		// asks for an offer.
		StartWaves();
		Lose(true);
		Assert.True(Active("Canvas/UIResult"));
		Assert.False(Active("Canvas/UIResultRetry"));
	}

	[Fact]
	public void ResultScreenRetryReloadsMenuLeavesAndNextOpensTheMissionList()
	{
		StartWaves();
		Lose(false);
		// Retry reloads Mission2 with energy 9 and time running.
		Exec("click " + Result + "ButtonRetry", "wait 0.1");
		Assert.Equal("Mission2", SceneManager.GetActiveScene().name);
		Assert.Equal(9, EnergySystem.Energy);
		Assert.Equal(1, Time.timeScale);
		Exec(Indicator0, Indicator0);
		Lose(false);
		Exec("click " + Result + "ButtonMenu", "wait 0.1");
		Assert.Equal("Stage", SceneManager.GetActiveScene().name);
		// Menu after a defeat returns to Stage with the Levels list closed.
		Assert.False(Active("Canvas/Levels"));

		StartWaves();
		// After a win and 3.1 seconds the menu button reads CONTINUE and opens the Levels list
		// instead.
		SceneGame.instance.GameEnd(true);
		Exec("wait 3.1");
		Assert.Contains("CONTINUE", Exec("text " + Result + "ButtonMenu"));
		Exec("click " + Result + "ButtonMenu", "wait 0.1");
		Assert.Equal("Stage", SceneManager.GetActiveScene().name);
		Assert.True(Active("Canvas/Levels"));
	}

	[Fact]
	public void AtMostOneOfferAfterADefeatTheAdDoublerOnlyWhenAnAdIsReady()
	{
		string[] offers = { "Doubler", "Support", "SupportPack", "Hint" };
		StartWaves();
		BESetting.SceneClearCount = 1;
		int doublers = 0;
		try
		{
			// Sixty result screens, the first 30 with no ad ready and the rest with one: each
			// shows exactly one offer, the Doubler only when an ad is ready, and at least one
			// Doubler must appear overall.
			for (int i = 0; i < 60; i++)
			{
				Advertisement.TestReady = i >= 30;
				UIResult.Show(false);
				string[] shown = offers.Where(o => Active(Result + o)).ToArray();
				Assert.Single(shown);
				Assert.True(shown[0] != "Doubler" || Advertisement.TestReady);
				doublers += shown[0] == "Doubler" ? 1 : 0;
			}
		}
		finally
		{
			// Set back even when an assert fails, so no later test starts with an ad ready.
			Advertisement.TestReady = false;
		}
		Assert.True(doublers > 0);
	}

	[Fact]
	public void AnOfferShortOfHardOpensTheShopElseBuysTheSupport()
	{
		StartWaves();
		Lose(false);
		// Forces the support offer visible instead of waiting for the random pick.
		UIResult.instance.supportPanel.SetActive(true);
		Exec("click " + Result + "Support/Button");
		Assert.True(Active("Canvas/UIBattleHard"));
		Assert.True(Active(Result + "Support"));
		PlayerInfo.Instance.Hard = 7;
		int support = PlayerInfo.Instance.Support;
		Exec("click Canvas/UIBattleHard/ButtonClose", "click " + Result + "Support/Button");
		// With 7 crystals the support costs 5 (7 - 5 = 2); it adds one Support and hides the
		// offer.
		Assert.Equal(2, PlayerInfo.Instance.Hard);
		Assert.Equal(support + 1, PlayerInfo.Instance.Support);
		Assert.False(Active(Result + "Support"));
	}

	[Fact]
	public void APaidBattlePackAddsItsCrystalsAndItsBuyerIsOfferedNoAdDoubler()
	{
		StartWaves();
		Lose(false);
		BESetting.SceneClearCount = 1;
		UIResult.instance.supportPanel.SetActive(true);
		Exec("click " + Result + "Support/Button");
		// With payment succeeding, the 150 pack adds 150 crystals, and after that 30 result
		// screens with an ad ready show no Doubler.
		Billing.TestPaid = Advertisement.TestReady = true;
		try
		{
			Assert.Contains("crystals_150: paid", Exec("click Canvas/UIBattleHard/ButtonPack2"));
			Assert.Equal(150, PlayerInfo.Instance.Hard);
			Assert.Contains("Hard: 150", Exec("text Canvas/UIBattleHard/Hard"));
			for (int i = 0; i < 30; i++)
			{
				UIResult.Show(false);
				Assert.False(Active(Result + "Doubler"));
			}
		}
		finally
		{
			Billing.TestPaid = Advertisement.TestReady = false;
		}
	}

	[Fact]
	public void AFinishedRewardedAdPaysTheCreditsAgainTimesTheMultiplier()
	{
		StartWaves();
		Lose(false);
		BESetting.SceneClearCount = 1;
		Advertisement.TestReady = true;
		Advertisement.TestResult = ShowResult.Finished;
		try
		{
			// Shows the result screen up to 60 times until the random pick lands on the Doubler;
			// TestResult Finished makes the ad count as watched.
			for (int i = 0; i < 60 && !Active(Result + "Doubler"); i++)
				UIResult.Show(false);
			// Takes the number after the "Earned: " prefix, e.g. "Earned: 40" gives 40.
			int earned = int.Parse(Exec("text " + Result + "Earned").Trim().Substring("Earned: ".Length));
			int credits = PlayerInfo.Instance.Credits;
			Exec("click " + Result + "Doubler/Button");
			// The finished ad adds the earned credits three times over, e.g. 40 earned adds 120,
			// and the label then shows 120.
			Assert.Equal(credits + earned * 3, PlayerInfo.Instance.Credits);
			Assert.Contains("Earned: " + earned * 3, Exec("text " + Result + "Earned"));
			Assert.False(Active(Result + "Doubler"));
		}
		finally
		{
			Advertisement.TestReady = false;
			// Failed is set back so later ads don't finish.
			Advertisement.TestResult = ShowResult.Failed;
		}
	}
}
