/*
 * Start registers the scenes and loads the named scene or build index 0. Run splits each line on
 * spaces and tabs and dispatches on the first word. Input commands set the pointer and advance
 * frames with Engine.Frame. Screen prints the last frame's GUI draws, enabled texts and images,
 * and objects in the first camera's view as GUI pixel points.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Player
{
	// The Player's commands: frames, wait, tap, down, move, up, drag, press, send, screen, scene,
	// quit. GUI points: x right, y down from the top-left.
	public class Session
	{
		public void Start(string scene)
		{
			Scenes.Register();
			Engine.Load(scene ?? Engine.SceneAt(0));
		}

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		public void Frames(int n)
		{
			for (int i = 0; i < n; i++) { Engine.Frame(); }
		}

		// Runs one command; false at quit.
		public bool Run(string line)
		{
			string[] a = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # do nothing and keep the loop running.
			if (a.Length == 0 || a[0].StartsWith("#")) { return true; }
			try
			{
				switch (a[0])
				{
					case "quit": return false;
					case "frames": Frames(int.Parse(a[1])); break;
					// Seconds become frames at 30 per second, so "wait 1.5" runs 45 frames.
					case "wait": Frames((int)Math.Round(F(a[1]) * 30f)); break;
					// A tap is two frames: pressed at the point, then released.
					case "tap":
						Input.Set(F(a[1]), F(a[2]), true); Engine.Frame();
						Input.Set(false); Engine.Frame();
						break;
					// down and move act the same: pressed at the point for one frame.
					case "down": Input.Set(F(a[1]), F(a[2]), true); Engine.Frame(); break;
					case "move": Input.Set(F(a[1]), F(a[2]), true); Engine.Frame(); break;
					case "up": Input.Set(false); Engine.Frame(); break;
					case "drag":
						Drag(F(a[1]), F(a[2]), F(a[3]), F(a[4]), int.Parse(a[5]));
						break;
					case "press": Press(a[1]); break;
					case "send": Send(a[1], a[2]); break;
					case "screen": Screen(); break;
					case "scene": Engine.Print("scene: " + Engine.loadedScene); break;
					default: Engine.Print("error: unknown command '" + a[0] + "'"); break;
				}
			}
			catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
			{
				// Missing or unparsable arguments, such as "tap 10" with no y, print this and
				// return true. Other exceptions, such as an overflowing int.Parse, still
				// propagate.
				Engine.Print("error: bad arguments for '" + a[0] + "'");
			}
			return true;
		}

		/// <summary>
		/// Runs n + 2 frames. For "drag 0 0 100 0 4" the pointer is pressed at x 0, 25, 50, 75 and
		/// 100, then released. With n of zero or less the loop is skipped, so it presses and
		/// releases at the start point.
		/// </summary>
		void Drag(float x1, float y1, float x2, float y2, int n)
		{
			Input.Set(x1, y1, true);
			Engine.Frame();
			for (int i = 1; i <= n; i++)
			{
				Input.Set(x1 + (x2 - x1) * i / n, y1 + (y2 - y1) * i / n, true);
				Engine.Frame();
			}
			Input.Set(false);
			Engine.Frame();
		}

		void Press(string name)
		{
			GameObject go = Engine.FindByName(name);
			// GetComponentInChildren searches the object and its descendants.
			UnityEngine.UI.Button button = go == null ? null : go.GetComponentInChildren<UnityEngine.UI.Button>();
			if (button == null) { Engine.Print("error: no button under '" + name + "'"); return; }
			Engine.Print("pressed " + name);
			// The click is invoked directly, then one frame runs so its effects show.
			button.onClick.Invoke();
			Engine.Frame();
		}

		void Send(string name, string method)
		{
			GameObject go = Engine.FindByName(name);
			if (go == null) { Engine.Print("error: no object named '" + name + "'"); return; }
			// Unlike the input commands, send runs no frame.
			go.SendMessage(method);
		}

		// What the last frame drew, then the colliders the first camera sees, at their GUI point.
		void Screen()
		{
			foreach (Drawn d in GUI.lastScreen) { Engine.Print(d.ToString()); }
			foreach (Component c in Engine.Live())
			{
				GUIText t = c as GUIText;
				if (t != null && t.enabled) { Engine.Print("text " + t.name + " \"" + t.text + "\""); }
				UnityEngine.UI.Image img = c as UnityEngine.UI.Image;
				if (img != null && img.enabled) { Engine.Print("image " + img.transform.parent.name + "/" + img.name + " " + (img.sprite == null ? "(none)" : img.sprite.name)); }
			}
			Camera[] cams = Camera.allCameras;
			if (cams.Length == 0) { return; }
			// Colliders (animals), and animated roots without one (spells, the herd runner).
			List<Transform> listed = new List<Transform>();
			foreach (Component c in Engine.Live())
			{
				// listed keeps each root from printing twice; roots under a collider are left to
				// the collider branch.
				if (c is Animation && !HasCollider(c.transform) && !listed.Contains(c.transform.root))
				{
					listed.Add(c.transform.root);
					ListObject(cams[0], c.transform.root.name, c.transform.root.position);
				}
				if (!(c is Collider)) { continue; }
				CapsuleCollider cc = c as CapsuleCollider;
				// For a capsule the point is its centre in world space; other colliders use their
				// transform's position.
				ListObject(cams[0], c.name, cc != null ? c.transform.TransformPoint(cc.center) : c.transform.position);
			}
		}

		static bool HasCollider(Transform t)
		{
			// Walks from t up through its parents, so a collider on any ancestor counts.
			for (; t != null; t = t.parent) { if (t.GetComponent<Collider>() != null) { return true; } }
			return false;
		}

		static void ListObject(Camera cam, string name, Vector3 pos)
		{
			Vector3 v = cam.WorldToViewportPoint(pos);
			// Skips points behind the camera or outside the 0 to 1 viewport.
			if (v.z <= 0f || v.x < 0f || v.x > 1f || v.y < 0f || v.y > 1f) { return; }
			// Viewport y grows upward, so it is flipped: (0.25, 0.75) on a 1280 by 720 screen
			// prints (320, 180).
			Engine.Print(string.Format(CultureInfo.InvariantCulture, "object {0} at ({1:0}, {2:0}) distance {3:0.#}",
				name, v.x * UnityEngine.Screen.width, (1f - v.y) * UnityEngine.Screen.height, v.z));
		}
	}
}
