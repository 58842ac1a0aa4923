/*
 * Placed ability area that shows its TowerSlow range in preview mode while it is being positioned,
 * then turns preview off when used before running the base use logic.
 */
using UnityEngine;
using BE;

public class AbilityArea : AbilityBase {
    TowerSlow slower;

    void Start()
    {
        slower = GetComponent<TowerSlow>();
        if (slower != null)
        {
            slower.RangeShow = true;
            slower.PreviewMode = true;
        }
    }

    public override void Use()
    {
        if (slower != null)
            slower.PreviewMode = false;

        base.Use();
    }
}
