/*
 * Base trigger that runs ExecuteAction on every GameAction component on the same GameObject;
 * subclasses decide when.
 */
using UnityEngine;

public class Executor : MonoBehaviour {

	public virtual void ExecuteActions()
    {
        GameAction[] actions = gameObject.GetComponents<GameAction>();

        foreach (GameAction act in actions)
        {
            act.ExecuteAction();
        }
    }
}
