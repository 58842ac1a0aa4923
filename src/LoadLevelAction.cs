/*
 * Game action that, when an executor fires it, loads the scene named in levelName in place of the
 * current one.
 */
using UnityEngine;

public class LoadLevelAction : GameAction {

    public string levelName;

    override public void ExecuteAction()
    {
        base.ExecuteAction();
        UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);
    }
}
