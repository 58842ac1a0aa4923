/*
 * Trail tint for pooled objects: OnSpawned re-enables and clears the trail and sets it to
 * startColor, then each frame the tint moves toward endColor.
 */
using UnityEngine;

class ChangeTrailColor : MonoBehaviour {

    public Color startColor;
    public Color endColor;
    public float speedChange;

    public TrailRenderer trailRender;

    void OnSpawned()
    {
        trailRender.enabled = true;
        trailRender.Clear();

        trailRender.material.SetColor("_TintColor", startColor);
    }

    void Update()
    {
        // Each frame covers the fraction speedChange*deltaTime of the remaining gap, so the tint
        // eases toward endColor.
        trailRender.material.SetColor("_TintColor", Color.Lerp(trailRender.material.GetColor("_TintColor"), endColor, speedChange * Time.deltaTime));
    }


}
