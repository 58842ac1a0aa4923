using UnityEngine;

// The game's time: each event state sets Time.timeScale (frozen, or slowed while an ability is aimed
// or a tower menu is open).
public class TimeMachine
{
	public static TimeMachine Instance = new TimeMachine();

	public enum EventState
	{
		normal = 0,
		ability = 1,
		freeze = 2,
		building = 3,
	}

	public enum RewindState
	{
		normal = 0,
	}

	EventState eventState;

	public void SetEvent(TimeMachine.EventState state)
	{
		eventState = state;
		Time.timeScale = state == EventState.freeze ? 0f : (state == EventState.normal ? 1f : 0.25f);
	}

	// The only rewind state runs at the event state's own speed.
	public void SetRewind(TimeMachine.RewindState state)
	{
		SetEvent(eventState);
	}
}
