using UnityEngine;

// The sound and music switches, kept in PlayerPrefs (on by default), the music (muted while it is
// off) and the sounds played through the AudioSource on its object.
public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance;

	public bool SoundEnabled { get { return PlayerPrefs.GetInt("SoundEnabled", 1) == 1; } set { Set("SoundEnabled", value); } }
	public bool MusicEnabled { get { return PlayerPrefs.GetInt("MusicEnabled", 1) == 1; } set { Set("MusicEnabled", value); music.mute = !value; } }

	public AudioSource music;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		music.mute = !MusicEnabled;
		music.Play();
	}

	public void PlaySound(AudioClip clip, float volume = 1f)
	{
		if (SoundEnabled && clip != null)
			GetComponent<AudioSource>().PlayOneShot(clip, volume);
	}

	static void Set(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		PlayerPrefs.Save();
	}
}
