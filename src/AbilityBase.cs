/*
 * Base behaviour for a draggable ability target area. Update follows the first touch across the
 * ground plane. When the touch ends, it either uses the ability or cancels it if the touch was
 * released over the manager's stop area. Use plays the sound, enables the child capsule colliders,
 * removes this component and tells AbilityManager the ability was used, which starts the button's
 * reload. Subclasses override Use and Update for their own effects.
 */
using UnityEngine;
using BE;

public class AbilityBase : MonoBehaviour {
    public AudioClip activeSound;
    public Sprite icon;
    public bool immediateUse;
    protected bool dragging;
    protected Vector2 touchPosition;

    protected virtual void Update()
    {
        var mainCamera = Camera.main;
        if (Input.touchCount > 0)
        {
            var touch = Input.touches[0];
            if (touch.phase == TouchPhase.Began)
            {
                dragging = true;
                touchPosition = touch.position;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                touchPosition = touch.position;
                // The depth passed to ScreenToWorldPoint grows with the touch's screen height: at
                // the bottom edge it equals the camera's height, and at the top edge it is twice
                // that.
                Vector3 destPoint = new Vector3(touchPosition.x, touchPosition.y,
                    mainCamera.transform.position.y + mainCamera.transform.position.y * (touchPosition.y / Screen.height));
                Vector3 destPointWorld = Camera.main.ScreenToWorldPoint(destPoint);
                // The area is kept on the ground plane at y = 0.
                transform.position = new Vector3(destPointWorld.x, 0, destPointWorld.z);
            }
            else if (touch.phase == TouchPhase.Ended || (touch.phase == TouchPhase.Canceled && dragging))
            {
                dragging = false;
                var rect = AbilityManager.Instance.StopTargetAreaRect;
                if (!rect.Contains(touchPosition))
                {
                    Use();
                }
                else
                {
                    // Dropping over the stop area returns the object to the pool and ends
                    // targeting without spending a use.
                    BEObjectPool.Unspawn(gameObject);
                    AbilityManager.Instance.StopUseAbility();
                }
            }
        }


    }

    public virtual void Use()
    {
        if (activeSound != null)
            BEAudioManager.SoundPlay(activeSound);

        CapsuleCollider[] c = GetComponentsInChildren<CapsuleCollider>(true);
        foreach (var col in c)
        {
            col.enabled = true;
        }
        // Only this component is destroyed; the game object and its now-enabled colliders remain.
        Destroy(this);
        AbilityManager.Instance.UseAbility();
    }

    public string getLocalizedDesc()
    {
        // The localization key is built from the game object's name, e.g. Ability/<name>_DESC.
        return I2.Loc.ScriptLocalization.Get("Ability/" + name + "_DESC");

    }

    public string getLocalizedName()
    {
        return I2.Loc.ScriptLocalization.Get("Ability/" + name + "_NAME");
    }

}
