/*
 * Fence ability whose Start scatters each direct child by up to 3 units on X and Z, places it on
 * the ground plane and gives it a random yaw; stunTime is a shared static value.
 */
using UnityEngine;

public class AbilityFence : AbilityBase {

    const float offset = 3f;
    
    public static float stunTime = 1.5f;


    protected virtual void Start()
    {
        foreach (Transform child in transform)
        {
            child.localPosition = new Vector3(child.localPosition.x + Random.Range(-offset, offset), 0, child.localPosition.z + Random.Range(-offset, offset));
            child.localEulerAngles = new Vector3(0, Random.Range(0,360), 0);
        }
    }
}
