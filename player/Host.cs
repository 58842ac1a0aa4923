// Stand-in for the Unity player's host side: loads a scene and runs typed input commands frame by frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
	public static class Host
	{
		/// <summary>
		/// Number of Moved frames a drag makes between its Began and Ended frames; each one
		/// advances by a sixth of the whole distance, so "drag 0 0 60 0" touches at x = 10, 20 … 60
		/// with a delta of (10, 0) each.
		/// </summary>
		const int DragFrames = 6;

		public static void Start(string scene)
		{
			// The engine is reset first, then the settings are loaded and the scenes registered,
			// and only then is the scene loaded; the Frame after the load runs one frame before
			// the first command arrives.
			Engine.Reset();
			// As a new start of the player: the game's profile comes back from PlayerPrefs alone.
			PlayerInfo.Instance = new PlayerInfo();
			BE.BESetting.Load();
			Scenes.RegisterAll();
			SceneManager.LoadScene(scene);
			Engine.Frame();
		}

		// Runs one command and returns everything printed meanwhile (game logs and the command's own output).
		public static string Exec(string line)
		{
			StringBuilder output = new StringBuilder();
			// The current log sink is kept and output goes into the builder; the finally block
			// puts the old sink back even when Run throws, so later logging is not left writing
			// into this call's buffer.
			Action<string> log = Engine.Log;
			Engine.Log = s => output.Append(s).Append('\n');
			try
			{
				Run(line.Trim());
			}
			catch (Exception e)
			{
				// A failure inside Run, such as a missing argument (n[0] past the end) or a number
				// that won't parse, becomes an "error:" line in this command's output instead of
				// ending the loop.
				Engine.Log("error: " + e.Message);
			}
			finally
			{
				Engine.Log = log;
			}
			return output.ToString();
		}

		static void Run(string line)
		{
			if (line.Length == 0)
				return;
			// The command is the text before the first space and arg is the trimmed rest; n splits
			// arg on spaces with empties dropped, so "drag 10 20  30 40" gives cmd "drag" and n =
			// 10, 20, 30, 40.
			int sp = line.IndexOf(' ');
			string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			string[] n = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			switch (cmd)
			{
				case "wait":
					Engine.Run(Num(n[0]));
					break;
				case "click":
					Transform t = Find(arg);
					// Find has already logged a missing path, so only a found but unclickable
					// object is reported here; a frame runs in both cases.
					if (t != null && !Engine.Click(t.gameObject))
						Engine.Log("error: not clickable: " + arg);
					Engine.Frame();
					break;
				case "tap":
					Vector2 p = new Vector2(Num(n[0]), Num(n[1]));
					// A tap takes two frames at one point: pressed with phase Began, then released
					// with phase Ended, both with zero delta.
					Touch(p, Vector2.zero, TouchPhase.Began, true);
					Touch(p, Vector2.zero, TouchPhase.Ended, false);
					break;
				case "drag":
					Vector2 from = new Vector2(Num(n[0]), Num(n[1])), to = new Vector2(Num(n[2]), Num(n[3]));
					Touch(from, Vector2.zero, TouchPhase.Began, true);
					for (int i = 1; i <= DragFrames; i++)
						Touch(from + (to - from) * ((float)i / DragFrames), (to - from) / DragFrames, TouchPhase.Moved, true);
					Touch(to, Vector2.zero, TouchPhase.Ended, false);
					break;
				case "key":
					KeyCode key;
					// Parsing ignores case, so "escape" and "Escape" name the same key.
					if (!Enum.TryParse(arg, true, out key))
					{
						Engine.Log("error: unknown key: " + arg);
						Engine.Frame();
						break;
					}
					// The key is held for one frame and released in the next, so the game sees a
					// press and then a release.
					Input.SetKey(key, true);
					Engine.Frame();
					Input.SetKey(key, false);
					Engine.Frame();
					break;
				case "scroll":
					Input.SetScroll(Num(n[0]));
					Engine.Frame();
					break;
				case "text":
					t = Find(arg);
					if (t != null)
						foreach (Text text in t.GetComponentsInChildren<Text>())
							Engine.Log(text.name + ": " + text.text);
					break;
				case "ls":
					// With no argument, every root is listed; with a path, only the direct
					// children of that object are listed, one line each.
					if (arg.Length == 0)
						foreach (GameObject go in Engine.Roots())
							List(go.transform);
					else if ((t = Find(arg)) != null)
						foreach (Transform c in t)
							List(c);
					break;
				case "where":
					t = Find(arg);
					if (t == null)
						break;
					if (Camera.main == null)
					{
						Engine.Log("error: no main camera");
						break;
					}
					// The object's world position is turned into screen pixels and rounded,
					// printed as "x y", the same form that tap takes.
					Vector3 s = Camera.main.WorldToScreenPoint(t.position);
					Engine.Log(Mathf.RoundToInt(s.x) + " " + Mathf.RoundToInt(s.y));
					break;
				case "quit":
					Application.Quit();
					break;
				default:
					Engine.Log("error: unknown command: " + cmd);
					break;
			}
		}

		/// <summary>
		/// Invariant culture makes "1.5" parse the same under any locale; bad text throws, and Exec
		/// reports it.
		/// </summary>
		static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		// A segment NAME#N takes the N-th of the objects that share that name (from 1), as clones do.
		static Transform Find(string path)
		{
			// Paths without '#' are resolved by Engine.FindPath; a path with '#' is walked by
			// hand, one segment per level, starting from the roots. "Canvas/Item#2/Text" takes the
			// first root named Canvas, then its second child named Item, then that child's first
			// child named Text.
			Transform t = path.Contains("#") ? null : Engine.FindPath(path);
			if (path.Contains("#"))
			{
				IEnumerable<Transform> level = Engine.Roots().Select(g => g.transform);
				foreach (string part in path.Split('/'))
				{
					string[] p = part.Split('#');
					t = level.Where(c => c.name == p[0]).Skip(p.Length > 1 ? int.Parse(p[1]) - 1 : 0).FirstOrDefault();
					if (t == null)
						break;
					// Enumerating a Transform yields its direct children, so the next segment
					// matches only one level down.
					level = t.Cast<Transform>();
				}
			}
			if (t == null)
				Engine.Log("error: not found: " + path);
			return t;
		}

		static void List(Transform t)
		{
			Engine.Log(t.name + (t.gameObject.activeSelf ? "" : " (inactive)"));
		}

		// One frame with a single touch, the mouse following it.
		static void Touch(Vector2 position, Vector2 delta, TouchPhase phase, bool pressed)
		{
			// A single touch with finger id 0 is set, and the mouse mirrors its position and
			// pressed state for the same frame.
			Input.SetTouches(new UnityEngine.Touch { fingerId = 0, position = position, deltaPosition = delta, phase = phase });
			Input.SetMouse(position, pressed);
			Engine.Frame();
		}
	}
}
