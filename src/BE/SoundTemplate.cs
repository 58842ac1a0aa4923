/*
 * Shares its dam-build, platform-build and platform-sell clips through Instance, which Awake sets.
 */
using UnityEngine;

public class SoundTemplate : MonoBehaviour
{
	public static SoundTemplate Instance;

	public AudioClip damBuild;
	public AudioClip platformBuild;
	public AudioClip platformSell;

	void Awake()
	{
		Instance = this;
	}
}
