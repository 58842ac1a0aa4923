/*
 * Runs this object's GameActions when it is destroyed, except at application quit, when
 * OnApplicationQuit has set isQuitting first.
 */
using UnityEngine;

public class DestroyExecutor : Executor {

    bool isQuitting = false;

    void OnApplicationQuit()
    {
        isQuitting = true;
    }

    void OnDestroy()
    {
        if (isQuitting)
        {
            return;
        }

        ExecuteActions();
    }
}
