/*
 * One laser beam that, after Init, aims at a point, widens its line over warmUpTime, holds it for
 * activeTime and narrows it over fadeTime before destroying itself. Init derives activeTime from
 * the total fire time and takes two pooled audio sources for the opening and looping sounds.
 * OnDestroy stops the loop and plays the closing sound on another pooled source.
 */
using UnityEngine;

public class AbilityLaserBeam : EffectSource {

	public AudioClip plasmabeamHeavyOpen, plasmabeamHeavyLoop, plasmabeamHeavyClose;

	float warmUpTime = 1f, activeTime = 2f, fadeTime = 1f;


	Vector3 targetPoint;

	float spawnTime;

	LineRenderer line;

	float startLineScale;

	F3DParticleScale pscale;

	AudioSource aOpen, aLoop;



	public void Init(Vector3 targetPoint, float fireTime)
	{
		this.targetPoint = targetPoint;
		// Example: fireTime 4 with the 1 s warm-up and 1 s fade gives 2 s at full width; with
		// fireTime 2 there is no hold at all.
		activeTime = fireTime - warmUpTime - fadeTime;
		
		line = GetComponent<LineRenderer>();
		startLineScale = line.startWidth;
		// The beam is detached from its parent, which AbilityLaser destroys right after calling
		// Init.
		transform.parent = null; 	
		
		transform.rotation = Quaternion.LookRotation(targetPoint - transform.position);
		spawnTime = Time.time;
		
		PlasmaBeamHeavyLoop();
	}

	void Update () {
		// Width ramps from zero over warmUpTime, holds, then shrinks back to zero over
		// fadeTime.
		if (Time.time > spawnTime + warmUpTime + activeTime + fadeTime)
		{
			Destroy(gameObject);
		} else 
		{
			if (Time.time > spawnTime + warmUpTime + activeTime)
			{
				// Width shrinks by startLineScale per fadeTime, so it reaches about zero when the
				// lifetime ends.
				line.startWidth = line.endWidth -= startLineScale * Time.deltaTime / fadeTime; 
			}
			else if (Time.time < spawnTime + warmUpTime)
			{
				// Example: with startLineScale 0.5, halfway through a 1 s warm-up the width is
				// 0.25.
				line.startWidth = line.endWidth = startLineScale * (Time.time - spawnTime) / warmUpTime; 
			}
		}
	}

	public void PlasmaBeamHeavyLoop()
	{
		// Pool sources are taken only when sound is on.
		if (!SoundManager.Instance || !SoundManager.Instance.SoundEnabled) return;

		aOpen = BE.BEAudioManager.instance.AudioSourcePop();
		aLoop = BE.BEAudioManager.instance.AudioSourcePop();
		// If either pop returns null, neither sound is played.
		if (aOpen != null && aLoop != null)
		{
			aOpen.clip = plasmabeamHeavyOpen;
			aOpen.loop = false;
			aOpen.Play();

			aLoop.clip = plasmabeamHeavyLoop;
			aLoop.loop = true;
			aLoop.Play();
		}
	}

	void OnDestroy()
	{
		if (!SoundManager.Instance || !SoundManager.Instance.SoundEnabled) return;
		// No loop was taken when sound was off at Init.
		if (aLoop != null)
			aLoop.Stop();
		
		aOpen = BE.BEAudioManager.instance.AudioSourcePop();
		aOpen.clip = plasmabeamHeavyClose;
		aOpen.loop = false;
		aOpen.Play();
	}
}
