using UnityEngine;

namespace BE
{
	// Plays the game's sound effects through the AudioSources on its object while sound is on.
	// SoundPlay(int) plays clips[n] (e.g. 6 is the button click).
	public class BEAudioManager : MonoBehaviour
	{
		public static BEAudioManager instance;

		public AudioClip[] clips;

		AudioSource lastPopped;

		void Awake()
		{
			instance = this;
		}

		public static void SoundPlay(int iType)
		{
			if (instance != null)
				SoundPlay(instance.clips[iType]);
		}

		public static void SoundPlay(AudioClip clip)
		{
			if (instance == null || clip == null || !SoundManager.Instance || !SoundManager.Instance.SoundEnabled)
				return;
			AudioSource source = instance.AudioSourcePop();
			source.clip = clip;
			source.loop = false;
			source.Play();
		}

		// A source that is not playing, never the one handed out just before; a new one when all play.
		public AudioSource AudioSourcePop()
		{
			foreach (AudioSource source in gameObject.GetComponents<AudioSource>())
			{
				if (!source.isPlaying && source != lastPopped)
					return lastPopped = source;
			}
			return lastPopped = gameObject.AddComponent<AudioSource>();
		}
	}
}
