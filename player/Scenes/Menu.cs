using UnityEngine;
using UnityEngine.UI;
using BE;

namespace Player
{
	public static partial class Scenes
	{
		// The title scene: start button and the quit message that Escape opens.
		static void BuildMenu()
		{
			Camera(new Vector3(0, 10, -10), new Vector3(45, 0, 0));
			Audio();
			SceneMenu menu = Obj("SceneMenu").AddComponent<SceneMenu>();
			GameObject canvas = UI("Canvas", null, typeof(Canvas));
			Button("ButtonStart", canvas, menu.OnButtonStart, "START");
			GameObject message = UI("UIMessage", canvas, typeof(Image));
			UIMessage box = message.AddComponent<UIMessage>();
			Label("Text", message, "Quit the game?");
			Button("ButtonYes", message, box.OnButtonYes, "YES");
			Button("ButtonNo", message, box.OnButtonNo, "NO");
		}

		// The sound manager every scene holds, with its clips (blank placeholders).
		public static BEAudioManager Audio()
		{
			BEAudioManager audio = Obj("AudioManager", null, typeof(AudioSource)).AddComponent<BEAudioManager>();
			audio.clips = new AudioClip[12];
			for (int i = 0; i < audio.clips.Length; i++) audio.clips[i] = new AudioClip { name = "Sound" + i };
			return audio;
		}
	}
}
