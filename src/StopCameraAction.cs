/*
 * Empty MonoBehaviour; it does not derive from GameAction, so executors never run it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StopCameraAction : MonoBehaviour {

}
