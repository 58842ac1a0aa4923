// Stand-in for the Forge3D effects' F3DParticleScale (asset not available).
using UnityEngine;

public class F3DParticleScale : MonoBehaviour
{
	public float particleScale = 1f;
}
