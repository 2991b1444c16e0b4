// Stand-in for Unity 3's immediate-mode GUI (GUI, GUISkin, GUIStyle, GUIStyleState, TextAnchor,
// GUIText); not the engine. Nothing is drawn: each call of a frame is recorded as a line of text,
// and GUI.Button is true in the event pass of the frame a touch pressed inside its rect in this
// scene is released inside it.
namespace UnityEngine
{
	public static class GUI
	{
		private static GUISkin mSkin = new GUISkin();
		internal static bool mRepaint;

		public static bool enabled = true;

		public static GUISkin skin
		{
			get { return mSkin; }
		}

		public static bool Button(Rect position, Texture image)
		{
			return Pressed(position, Name(image));
		}

		public static bool Button(Rect position, string text)
		{
			return Pressed(position, Quote(text));
		}

		private static bool Pressed(Rect position, string content)
		{
			Record("button", position, content);
			Vector3 touch = Input.mousePosition;
			Vector3 press = Input.mPressPosition;
			return !mRepaint && Input.mUp && Input.mPressInScene && position.Contains(new Vector2(press.x, Screen.height - press.y))
				&& position.Contains(new Vector2(touch.x, Screen.height - touch.y));
		}

		public static void Label(Rect position, string text)
		{
			Record("label", position, Quote(text));
		}

		public static void Label(Rect position, Texture image)
		{
			Record("label", position, Name(image));
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			Record("texture", position, Name(image));
		}

		private static string Name(Texture image)
		{
			return image == null ? "null" : image.name;
		}

		private static string Quote(string text)
		{
			return "\"" + text + "\"";
		}

		private static void Record(string kind, Rect position, string content)
		{
			Engine.mGUICalls.Add(kind + " " + position + " " + content);
		}
	}

	public class GUISkin
	{
		public GUIStyle button = new GUIStyle();
		public GUIStyle label = new GUIStyle();
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();
		public Font font;
		public TextAnchor alignment;
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public enum TextAnchor
	{
		UpperCenter,
		MiddleCenter
	}

	public class GUIText : Behaviour
	{
		public string text = "";
	}
}
