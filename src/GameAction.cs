using UnityEngine;

/// <summary>
/// This is base class for all actions that should be executed by executors 
/// </summary>
public class GameAction : MonoBehaviour {

    /// <summary>
    /// Empty by default, so overriding is optional and base calls do nothing.
    /// </summary>
    public virtual void ExecuteAction()
    {
    }
}
