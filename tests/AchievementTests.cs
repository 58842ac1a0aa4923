using System.Collections.Generic;
using Achievements;
using BE;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[Collection("engine")]
public class AchievementTests : PlayerTest
{
	// The player's templates: 1 Hunter (kills, 5, reusable, auto 100), 2 Tactician ("UseAbility", 3, claim 150),
	// 3 Architect ("ShowMenu", 2, auto 50), 4 Collector (completions, 3, claim 200); 5 is disabled.
	static AchievementsManager Manager { get { return AchievementsManager.Instance; } }

	/// <summary>
	/// An id that the manager doesn't hold reads as 0, so skipped or disabled templates show no
	/// progress.
	/// </summary>
	static int Counter(int id)
	{
		AchievementBase a;
		return Manager.Achievements.TryGetValue(id, out a) ? a.GetCounter() : 0;
	}

	/// <summary>
	/// MissionEvents passes a signal on only while a manager instance exists.
	/// </summary>
	static void Signal(string name, int times)
	{
		for (int i = 0; i < times; i++)
			MissionEvents.instance.setEventDone(name);
	}

	[Fact]
	public void KillsAndEventsRaiseCountersRewardsArePaidOnceAndProgressIsKept()
	{
		Player.Host.Start("Stage");
		AchievementsManager manager = Manager;
		SceneManager.LoadScene("Mission1");
		Exec("wait 0.1");
		Assert.Same(manager, Manager);
		Player.Scenes.PlaceTower(TowerID.Rocket, new Vector3(0, 0, 5));
		Exec("click Canvas/PanelInGame/Indicators/Indicator0");
		Exec("click Canvas/PanelInGame/Indicators/Indicator0");
		// The wait gives the tower time to kill, and each kill logs Hunter's increment.
		Assert.Contains("Achevement Hunter ++", Exec("wait 15"));
		int kills = Counter(1);
		Assert.True(kills > 0);
		int credits = PlayerInfo.Instance.Credits;
		Signal("ShowMenu", 2);
		Signal("UseAbility", 3);
		// Architect's two menu events pay its 50 at once. Tactician's third ability waits for a
		// claim, so it adds nothing yet.
		Assert.Equal(credits + 50, PlayerInfo.Instance.Credits);

		SceneManager.LoadScene("Stage");
		Exec("wait 0.1");
		Assert.Same(manager, Manager);
		// The achievements button is enabled while a completed achievement is still unclaimed.
		Assert.True(((TDGAchievementsManager)manager).button.enabled);
		Exec("click Canvas/ButtonAchievements");
		Assert.Contains("Use abilities in battle 3/3", Exec("text Canvas/Achievements/Achievement2"));
		Exec("click Canvas/Achievements/Achievement2/ButtonClaim");
		Refused("click Canvas/Achievements/Achievement2/ButtonClaim", "not clickable");
		// The claim pays Tactician's 150 (50 + 150 = 200). The repeated click is refused because
		// there is nothing left to claim.
		Assert.Equal(credits + 200, PlayerInfo.Instance.Credits);
		Assert.False(((TDGAchievementsManager)manager).button.enabled);

		Player.Host.Start("Stage");
		Assert.NotSame(manager, Manager);
		Assert.Equal(kills, Counter(1));
		// Collector counts completions: Architect and Tactician make 2.
		Assert.Equal(2, Counter(4));
		Assert.True(Manager.Achievements[2].IsCompleted());
		Assert.True(Manager.Achievements[3].IsCompleted());
		Signal("UseAbility", 3);
		// A completed, non-reusable Tactician ignores new signals and pays nothing more.
		Assert.Equal(credits + 200, PlayerInfo.Instance.Credits);
	}

	// The custom signal's "name" and the completed signal's "id": "=" wants the same, any other op another.
	[Fact]
	public void ParametersMatchByTheirOperator()
	{
		var same = new List<AchievementSingalParameters> { new AchievementSingalParameters { name = "Name", op = "=", value = "UseAbility" } };
		var other = new List<AchievementSingalParameters> { new AchievementSingalParameters { name = "name", op = "!=", value = "UseAbility" } };
		// Both the parameter name and its value compare without regard to case.
		Assert.True(new AchevementSignalCustom("useability").CheckConditions(same));
		Assert.False(new AchevementSignalCustom("ShowMenu").CheckConditions(same));
		Assert.False(new AchevementSignalCustom("UseAbility").CheckConditions(other));
		Assert.True(new AchevementSignalCustom("ShowMenu").CheckConditions(other));
		var id = new List<AchievementSingalParameters> { new AchievementSingalParameters { name = "id", op = "=", value = "2" } };
		Assert.True(new AchevementSignalCompleted(new AchievementBase { id = 2 }).CheckConditions(id));
		Assert.False(new AchevementSignalCompleted(new AchievementBase { id = 1 }).CheckConditions(id));

		// In the game a signal reaches only the templates of its name: the kill signal the nameless ones.
		Player.Host.Start("Stage");
		Signal("showmenu", 1);
		Manager.CallSignal(new AchevementSignalKill());
		Assert.Equal(1, Counter(3));
		Assert.Equal(1, Counter(1));
		// Tactician listens for "UseAbility", so neither signal moves it.
		Assert.Equal(0, Counter(2));
	}

	// A reusable one pays and starts again at each completion, paid by itself or claimed; its completion is
	// not a kill of its own.
	[Fact]
	public void ReusableAchievementRestartsAfterEachPayment()
	{
		Player.Host.Start("Stage");
		int credits = PlayerInfo.Instance.Credits;
		for (int i = 0; i < 10; i++)
			Manager.CallSignal(new AchevementSignalKill());
		// Ten kills complete Hunter twice, at 5 each, paying 100 each time. Its counter ends at 0
		// and Collector gets the 2 completions.
		Assert.Equal(credits + 200, PlayerInfo.Instance.Credits);
		Assert.Equal(0, Counter(1));
		Assert.Equal(2, Manager.Achievements[1].GetSimpledVersion().completeTimes);
		Assert.Equal(2, Counter(4));

		Signal("UseAbility", 3);
		Manager.Achievements[2].template.reusable = true;
		Exec("click Canvas/ButtonAchievements", "click Canvas/Achievements/Achievement2/ButtonClaim");
		Signal("UseAbility", 3);
		Exec("click Canvas/ButtonAchievements", "click Canvas/Achievements/Achievement2/ButtonClaim");
		// Once reusable, Tactician can be claimed again after each set of three signals, paying 2
		// × 150.
		Assert.Equal(credits + 200 + 2 * 150, PlayerInfo.Instance.Credits);
	}

	// Loading skips a saved id without an enabled template and goes on with the rest.
	[Fact]
	public void UnknownSavedIdIsSkippedAndTheRestLoads()
	{
		PlayerPrefs.SetString("Achievements", "[{\"id\":3,\"counter\":1},{\"id\":5,\"counter\":7},{\"id\":2,\"counter\":2}]");
		Player.Host.Start("Stage");
		Assert.Equal(1, Counter(3));
		Assert.Equal(2, Counter(2));
		// Id 5 is dropped. The manager holds only the two entries that were loaded.
		Assert.Equal(2, Manager.Achievements.Count);
	}
}
