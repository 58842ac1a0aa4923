/*
 * Moves the object up and down along a sine of elapsed time, once per physics step.
 */
using UnityEngine;

public class UnitHover : MonoBehaviour {

	// Use this for initialization
    void Start () {
        FixedUpdate();
    }
	
	void FixedUpdate () {
        transform.localPosition = new Vector3(0, Mathf.Sin(Time.time), 0f);
	}
}
