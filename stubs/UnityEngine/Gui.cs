// Stand-in for the Unity engine's immediate-mode GUI: GUI, Graphics, Event, GUISkin, GUIStyle,
// textures and sprites. Nothing is drawn: each draw of the Repaint pass is recorded (kind,
// texture name or text, rect, depth) so the Player can list the screen. GUI.Button reports a
// click in the mouse-up pass when the release is inside its rect.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { MouseDown, MouseUp, Repaint }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class Event
	{
		public static Event current { get; set; }
		public EventType type { get; set; }
	}

	internal struct Drawn
	{
		internal string kind, what;
		internal Rect rect;
		internal int depth;
		public override string ToString() { return kind + " " + what + " " + rect + " depth " + depth; }
	}

	public class Texture : Object
	{
		internal int w, h;
		internal Texture(string name, int width, int height) { this.name = name; w = width; h = height; }
		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public class Texture2D : Texture
	{
		internal Texture2D(string name, int width, int height) : base(name, width, height) { }
	}

	public class Sprite : Object
	{
		internal Sprite(string name) { this.name = name; }
	}

	public class GUIStyleState
	{
		public Texture2D background { get; set; }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public class GUISkin : Object
	{
		internal GUISkin() { }
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle[] customStyles { get; set; } = new GUIStyle[0];
	}

	public static class GUI
	{
		internal static List<Drawn> drawn = new List<Drawn>(), lastScreen = new List<Drawn>();
		public static int depth { get; set; }
		public static Color color { get; set; }
		public static GUISkin skin { get; set; } = new GUISkin();

		internal static void Begin(EventType type)
		{
			Event.current = new Event { type = type };
			depth = 0;
			color = new Color(1, 1, 1, 1);
			drawn.Clear();
		}

		internal static void End()
		{
			lastScreen = new List<Drawn>(drawn);
			Event.current = null;
		}

		internal static void Record(string kind, string what, Rect rect)
		{
			if (Event.current != null && Event.current.type == EventType.Repaint)
			{
				drawn.Add(new Drawn { kind = kind, what = what, rect = rect, depth = depth });
			}
		}

		static string Name(Object o) { return o == null ? "(none)" : o.name; }

		internal static string UV(Rect r)
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, " uv({0:0.###}, {1:0.###}, {2:0.###}x{3:0.###})", r.x, r.y, r.width, r.height);
		}

		public static void DrawTexture(Rect position, Texture image) { Record("texture", Name(image), position); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Record("texture", Name(image), position); }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
			Record("texture", Name(image) + UV(texCoords), position);
		}
		public static void Label(Rect position, string text) { Record("label", "\"" + text + "\"", position); }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Record("button", style != null && style.normal.background != null ? style.normal.background.name : "", position);
			// Any release inside the rect counts as a click, wherever the press began, while
			// Unity's button also needs the press to have started on it.
			return Event.current != null && Event.current.type == EventType.MouseUp && position.Contains(Input.GuiPosition);
		}
	}

	public static class Graphics
	{
		/// <summary>
		/// The four border widths are ignored, while Unity uses them to keep the texture's edges
		/// from stretching.
		/// </summary>
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder)
		{
			GUI.Record("texture", (texture == null ? "(none)" : texture.name) + GUI.UV(sourceRect), screenRect);
		}
	}

	// Text of the legacy GUIText component; recorded, not drawn.
	public class GUIText : Behaviour
	{
		public string text { get; set; }
	}
}
