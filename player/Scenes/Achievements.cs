/*
 * Builds the achievement templates with their manager and the main menu's achievements window.
 * AchievementsSetup registers each template under Resources "Achievements/" and adds the manager,
 * but only while no manager instance exists. StageAchievements reads the enabled templates back
 * through Resources.LoadAll and adds one row per template. The refresh closure rewrites the
 * credits and every row whenever the window opens and after each claim.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Achievements;

namespace Player
{
	public static partial class Scenes
	{
		// The main menu's achievements: the manager (kept across scene loads), the button that pulses while a
		// reward waits, and the window with each achievement's progress and, when not auto-claimed, its claim button.
		static partial void StageAchievements()
		{
			TDGAchievementsManager manager = AchievementsSetup();
			GameObject canvas = GameObject.Find("Canvas");
			GameObject window = StageWindow("Achievements", canvas);
			Text credits = Label("Credits", window);
			List<System.Action> rows = new List<System.Action>();
			// refresh captures the rows list while it is still empty; the loop below fills it, and
			// refresh is only called later, from the buttons.
			System.Action refresh = () => {
				credits.text = "Credits: " + PlayerInfo.Instance.Credits;
				foreach (System.Action row in rows) row();
			};
			foreach (Object o in Resources.LoadAll("Achievements/", typeof(AchievementTemplate)))
			{
				AchievementTemplate template = (AchievementTemplate)o;
				if (!template.isEnabled)
					continue;
				GameObject item = UI("Achievement" + template.id, window, typeof(Image));
				Text text = Label("Text", item);
				// Auto-claimed templates get no claim button, so claim stays null and their row
				// only updates its text.
				Button claim = template.autoClaim ? null : Button("ButtonClaim", item, () => { manager.ClaimReward(template.id); refresh(); }, "CLAIM");
				rows.Add(() => {
					AchievementBase a = manager.GetAchievement(template);
					// Until the manager holds an achievement for the template, the row shows zero
					// against the maximum, for example "0/5" for Hunter.
					text.text = template.GetDescriptionText() + " " + (a == null ? "0/" + template.maxCounter : a.GetShortStatus());
					if (claim != null) claim.interactable = a != null && a.CanTakeReward();
				});
			}
			Button button = Button("ButtonAchievements", canvas, () => { window.SetActive(true); refresh(); }, "ACHIEVEMENTS");
			manager.button = button.gameObject.AddComponent<UIAnimationScale>();
		}

		// A mission started on its own gets the manager too; coming from the menu it is already there.
		static partial void MissionAchievements()
		{
			AchievementsSetup();
		}

		// The achievement templates (prefabs under Resources "Achievements/") and the manager, once.
		static TDGAchievementsManager AchievementsSetup()
		{
			// A second call returns the existing manager without registering the templates again.
			if (AchievementsManager.Instance != null)
				return (TDGAchievementsManager)AchievementsManager.Instance;
			Template(1, "Hunter", AchievementTemplate.AchType.statistic, "", 5, 100, true, true);
			Template(2, "Tactician", AchievementTemplate.AchType.challenge, "UseAbility", 3, 150, false, false,
				new AchievementSingalParameters { name = "name", op = "=", value = "UseAbility" });
			Template(3, "Architect", AchievementTemplate.AchType.challenge, "ShowMenu", 2, 50, false, true);
			Template(4, "Collector", AchievementTemplate.AchType.statistic, "AchievementCompleted", 3, 200, false, false);
			// Veteran is registered but switched off after Template enables it, so the window's
			// loop skips it.
			Template(5, "Veteran", AchievementTemplate.AchType.statistic, "", 100, 1000, false, true).isEnabled = false;
			return Obj("AchievementsManager").AddComponent<TDGAchievementsManager>();
		}

		static AchievementTemplate Template(int id, string name, AchievementTemplate.AchType type, string signal, int max, int reward, bool reusable, bool autoClaim, params AchievementSingalParameters[] parameters)
		{
			AchievementTemplate t = Obj(name).AddComponent<AchievementTemplate>();
			t.id = id;
			t.isEnabled = true;
			t.type = type;
			t.signalName = signal;
			t.parameters = new List<AchievementSingalParameters>(parameters);
			t.maxCounter = max;
			t.rewards = new List<AchievementReward> { new AchievementReward { _currencyReward = reward } };
			t.reusable = reusable;
			t.autoClaim = autoClaim;
			// This registration key is the one StageAchievements' LoadAll("Achievements/") reads
			// back.
			Resources.Register("Achievements/" + name, t.gameObject);
			return t;
		}
	}
}
