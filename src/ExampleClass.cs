/*
 * Logs a message each frame while the left, right or middle mouse button (0, 1, 2) is held.
 */
using UnityEngine;

public class ExampleClass : MonoBehaviour {
    void Update()
    {
        if (Input.GetMouseButton(0))
            print("Pressed left click.");

        if (Input.GetMouseButton(1))
            print("Pressed right click.");

        if (Input.GetMouseButton(2))
            print("Pressed middle click.");
    }
}
