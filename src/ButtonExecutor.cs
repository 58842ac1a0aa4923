using UnityEngine;

public class ButtonExecutor : Executor {

    // Use this for initialization
    void Start()
    {
        
    }

    /// <summary>
    /// OnMouseDown needs a collider on this object; it runs every GameAction attached here.
    /// </summary>
    void OnMouseDown()
    {
        ExecuteActions();
    }

    // Update is called once per frame
    void Update()
    {
    }
}
