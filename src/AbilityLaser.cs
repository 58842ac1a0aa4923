/*
 * Laser ability. Use reports the use, then over ETA seconds shrinks and reddens the target marker
 * while a detached beam-target marker grows to full size. When the shrink tween finishes, Action
 * activates each beam, aims it at this object's position with fireTime as its duration, and
 * destroys the ability object.
 */
using UnityEngine;
using BE;

public class AbilityLaser : AbilityBase {
	public GameObject[] bullets;
	public float rangeDelta = 5f;
	public float ETA = 2f;
	public float fireTime = 2f;

	private float countdown;
	Transform target;
	Transform targetMover;
	bool active;



    void Awake()
    {
        target = transform.FindChild("Target");
		targetMover = transform.FindChild("BeamTarget");
		
		if (targetMover)
		{
			// The beam-target marker starts nearly invisible so the tween in Use can grow it to
			// full size.
			targetMover.localScale = Vector3.one * 0.01f;
		}
        foreach (var blt in bullets)
        {
            blt.SetActive(false);
        }
    }

	public override void Use()
	{
        if (activeSound != null)
            BEAudioManager.SoundPlay(activeSound);

        AbilityManager.Instance.UseAbility();
		active = true;
		LeanTween.scale(target.gameObject, Vector3.zero, ETA).setOnComplete(Action);
		LeanTween.color(target.gameObject, Color.red, ETA);
		
		if (targetMover)
		{
			// It is detached so that it outlives the Destroy in Action.
			targetMover.parent = null;
			LeanTween.scale(targetMover.gameObject, Vector3.one, ETA);
		}
	}

	void Action()
	{
		foreach (var blt in bullets)
		{
			blt.SetActive(true);
			var beam = blt.GetComponent<AbilityLaserBeam>();
			beam.Init(transform.position, fireTime);
		}
		Destroy(gameObject);
	}

	protected override void Update()
	{
		// Dragging stops once the laser has been used.
		if (!active)
			base.Update();
	
			target.Rotate(Vector3.forward * 50 * Time.deltaTime);
	}

}
