/*
 * Detaches a particle group from its moving parent for a while and fades its material with a
 * dissolve value. Unclip stops the systems and unparents them. After liveTime they go back under
 * the cached parent at their original local pose and play again. Separately, each enable restarts
 * a dissolve value that climbs from 0 to 1 at 0.5 per second and is written to every renderer's
 * material.
 */
using System.Linq;
using UnityEngine;
using System.Collections;
using BE;

public class WaveParticles : MonoBehaviour {

	/// <summary>
	/// The shader property ID is static, so it is looked up once and shared by all instances.
	/// </summary>
	private static int dissolveIntensityID = -1;

	public float liveTime = 3.0f;

	Transform										mobParent;
	Vector3											pos;
	Quaternion										rot;

	ParticleSystem[] particles;
	public ParticleSystemRenderer[] particlesRend;

	private float dissolveIntensity;

	// Use this for initialization
	void Start () {
		mobParent = transform.parent;
		pos = transform.localPosition;
		// The local pose is cached so Wait can reattach the group exactly where it started.
		rot = transform.localRotation;

		particles = GetComponentsInChildren<ParticleSystem>();
		particlesRend = GetComponentsInChildren<ParticleSystemRenderer> ();

		if (dissolveIntensityID == -1) {
			dissolveIntensityID = Shader.PropertyToID("_DissolveIntensity");
        }
	}

	void OnEnable()
	{
		SetDissolveShader ();
	}
	
	// Update is called once per frame
	void Update () {
		// -1 is the idle marker: nothing updates until SetDissolveShader sets 0 again.
		if (dissolveIntensity == -1) {
			return;
		}

		if (dissolveIntensity >= 1f) {
			dissolveIntensity = -1f;
			return;
		}

		// From 0 the value passes 1 after about 2 s; the next frame switches to -1 and stops.
		dissolveIntensity += Time.deltaTime * 0.5f;

		foreach(ParticleSystemRenderer particle in particlesRend)
		{
			// Renderer.material gives each renderer its own material instance, so the value does
			// not reach other objects that share the asset.
			particle.material.SetFloat (dissolveIntensityID, dissolveIntensity);
		}

	}

	private void SetDissolveShader()
	{
		foreach(ParticleSystemRenderer particle in particlesRend)
		{
			dissolveIntensity = 0.0f;
			particle.material.SetFloat (dissolveIntensityID, dissolveIntensity);
		}
	}

	public void Unclip()
	{
		particles.ToList().ForEach(x => x.Stop());

		// Unparenting keeps the particles in world space while the former parent moves on.
		transform.parent = null;

		StartCoroutine (Wait(liveTime));

	}

	private IEnumerator Wait(float delay)
	{
		yield return new WaitForSeconds (delay);
		transform.parent = mobParent;
		transform.localPosition = pos;
		transform.localRotation = rot;
		particles.ToList().ForEach(x => x.Play());
	}
}
