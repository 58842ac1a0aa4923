using Achievements;

// Passes the named game events ("ShowMenu", "UseAbility"...) on to the achievements as custom signals.
public class MissionEvents
{
	public static MissionEvents instance = new MissionEvents();

	public void setEventDone(string eventName)
	{
		if (AchievementsManager.Instance != null)
			AchievementsManager.Instance.CallSignal(new AchevementSignalCustom(eventName));
	}
}
