/*
 * Airstrike ability that, once placed and used, drops its rocket objects onto the chosen spot.
 * Each rocket is lifted to a height of speed × (landDelay + launchDelay × index) and aimed at a
 * point just above this object, which staggers their arrival. Meanwhile the target marker shrinks
 * over landDelay, after which the ability object destroys itself.
 */
using System;
using UnityEngine;
using BE;

public class AbilityAirstrike : AbilityBase {
    public GameObject[] bullets;
    public float landDelay = 2;
    public float launchDelay = 2;
    Transform target;
    bool active;

    void Awake()
    {
        target = transform.FindChild("Target");
    }

    public override void Use()
    {
        if (activeSound != null)
            BEAudioManager.SoundPlay(activeSound);

        int i = 0;
        foreach (var b in bullets)
        {
            b.SetActive(true);
            var rocket = b.GetComponent<AirStrkieRocket>();
            // Example: with speed 100, landDelay 2 and launchDelay 2, rocket 0 starts at height
            // 200 and rocket 1 at height 400.
            float dist = rocket.speed*(landDelay + launchDelay*i);
            Vector3 pos = rocket.transform.position;
            rocket.transform.position = new Vector3(pos.x, dist, pos.z);
            rocket.Init(transform.position + Vector3.up*0.5f);
            i++;
        }
        active = true;
        LeanTween.scale(target.gameObject, Vector3.zero, landDelay).setOnComplete(Action);
        AbilityManager.Instance.UseAbility();
    }

    void Action()
    {
        Destroy(gameObject);
    }

    protected override void Update()
    {
        // Dragging input from the base class stops once the strike is launched.
        if (!active)
            base.Update();

        target.Rotate(Vector3.forward * 50 * Time.deltaTime);
    }
}
