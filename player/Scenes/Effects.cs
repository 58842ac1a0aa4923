using UnityEngine;
using BE;

namespace Player
{
	public static partial class Scenes
	{
		// The mission's camera controls and effects: pinch zoom on the camera and the HUD's reset
		// button, the paths' strips (built as the editor leaves them) with their scrolling texture, a
		// sign that takes the player back to the main menu when tapped, the mouse-button log and the
		// camera stop marker on its executor.
		static partial void MissionEffects()
		{
			GameObject.Find("Main Camera").AddComponent<Pinch>();
			GameObject panel = Engine.FindPath("Canvas/PanelInGame").gameObject;
			Button("ButtonResetCamera", panel, () => SceneGame.instance.ResetCamera(), "RESET").transform.position = new Vector3(1120, 680, 0);

			foreach (BEPath path in GameObject.Find("Paths").GetComponentsInChildren<BEPath>())
			{
				path.UVScrollEnabled = true;
				path.Build();
			}

			GameObject sign = Obj("SignMenu", null, typeof(BoxCollider), typeof(ButtonExecutor), typeof(LoadLevelAction));
			sign.transform.position = new Vector3(-26, 1, 16);
			sign.transform.localScale = new Vector3(3, 2, 3);
			sign.GetComponent<LoadLevelAction>().levelName = "Stage";
			Obj("Model", sign, typeof(MeshRenderer));

			Obj("StopCamera", null, typeof(DestroyExecutor), typeof(StopCameraAction));
			Obj("MouseLog", null, typeof(ExampleClass));
		}

		// The main menu's backdrop: a hovering model the camera follows; Escape there quits the game.
		static void StageEffects()
		{
			GameObject model = Obj("Model", Obj("Showcase"), typeof(MeshRenderer), typeof(UnitHover));
			SmoothFollow follow = GameObject.Find("Main Camera").AddComponent<SmoothFollow>();
			follow.target = model.transform;
			follow.distance = follow.height = 10;
		}
	}
}
