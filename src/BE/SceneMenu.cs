/*
 * Resets the time scale and the stage run counter on entering the menu, shows a message on Escape,
 * and loads the Stage scene from the start button.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace BE
{
	public class SceneMenu : MonoBehaviour {
		
		void Start () {
			Time.timeScale = 1f;

			// A zero counter makes the next stage show its first-run info panel.
			BESetting.StageRunCount = 0;
			BESetting.Save();
		}
		
		// Update is called once per frame
		void Update () {
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				UIMessage.Show();
			}
		}

		public void OnButtonStart()
		{
			BEAudioManager.SoundPlay(6);
			Application.LoadLevel("Stage");
		}
	}
}
