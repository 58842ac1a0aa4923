// Stand-in for UnityEngine's audio and animation components (engine not available).
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		/// <summary>
		/// Set by hand here; a real clip's length comes from its audio.
		/// </summary>
		public float length = 1f;
	}

	public sealed class AudioSource : Behaviour
	{
		bool playing;
		float playStart;
		float oneShotEnd = -1f;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }

		public bool isPlaying
		{
			get { return Time.realtimeSinceStartup < oneShotEnd || (playing && clip != null && (loop || Time.realtimeSinceStartup - playStart < clip.length)); }
		}

		public void Play()
		{
			playing = true;
			playStart = Time.realtimeSinceStartup;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null)
				oneShotEnd = Mathf.Max(oneShotEnd, Time.realtimeSinceStartup + clip.length);
		}

		public void Stop()
		{
			playing = false;
			oneShotEnd = -1f;
		}
	}

	public sealed class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetBool(string name, bool value) { bools[name] = value; }
		public void SetFloat(string name, float value) { floats[name] = value; }
	}

	public sealed class Animation : Behaviour
	{
		string current;

		/// <summary>
		/// Always true; Unity's returns false when the named clip cannot play.
		/// </summary>
		public bool Play(string animation)
		{
			current = animation;
			return true;
		}
	}

	public sealed class AnimationClip : Object
	{
		public float length = 1f;
	}
}
