using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Player
{
	// The host's scene registry: what each Unity scene and its prefabs would hold, built in code.
	public static partial class Scenes
	{
		public static void RegisterAll()
		{
			SceneManager.Register("Menu", BuildMenu);
			SceneManager.Register("Stage", BuildStage);
			RegisterMissions();
		}

		// Each part of the game adds its own content through these hooks, in its own file.
		static partial void RegisterMissions();
		static partial void DataMissions(BE.TDDatabase db);
		static partial void DataTowers(BE.TDDatabase db);
		static partial void DataAbilities(BE.TDDatabase db);
		static partial void MissionTowers();
		static partial void MissionFight();
		static partial void MissionAbilities();
		static partial void MissionSupport();
		static partial void MissionDialogs();
		static partial void MissionAchievements();
		static partial void MissionEffects();
		static partial void StageAchievements();

		// The game's data (TDDatabase content), as the scenes and prefabs hold it.
		public static BE.TDDatabase Database()
		{
			BE.TDDatabase db = new BE.TDDatabase();
			BE.TDDatabase.instance = db;
			DataMissions(db);
			DataTowers(db);
			DataAbilities(db);
			return db;
		}

		// Called by the mission scene's build once its core objects stand.
		public static void MissionParts()
		{
			MissionTowers();
			MissionFight();
			MissionAbilities();
			MissionSupport();
			MissionDialogs();
			MissionAchievements();
			MissionEffects();
		}

		public static GameObject Obj(string name, GameObject parent = null, params Type[] components)
		{
			GameObject go = new GameObject(name, components);
			if (parent != null) go.transform.SetParent(parent.transform, false);
			return go;
		}

		public static GameObject UI(string name, GameObject parent, params Type[] components)
		{
			GameObject go = new GameObject(name, typeof(RectTransform));
			if (parent != null) go.transform.SetParent(parent.transform, false);
			foreach (Type t in components) go.AddComponent(t);
			return go;
		}

		public static Text Label(string name, GameObject parent, string text = "")
		{
			Text t = UI(name, parent).AddComponent<Text>();
			t.text = text;
			return t;
		}

		public static Button Button(string name, GameObject parent, UnityEngine.Events.UnityAction call, string text = null)
		{
			GameObject go = UI(name, parent, typeof(Image));
			Button b = go.AddComponent<Button>();
			if (call != null) b.onClick.AddListener(call);
			if (text != null) Label("Text", go, text);
			return b;
		}

		public static GameObject Camera(Vector3 position, Vector3 euler)
		{
			GameObject go = Obj("Main Camera", null, typeof(Camera));
			go.tag = "MainCamera";
			go.transform.position = position;
			go.transform.rotation = Quaternion.Euler(euler);
			return go;
		}
	}
}
