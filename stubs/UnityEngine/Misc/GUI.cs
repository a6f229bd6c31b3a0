// Stand-in for the Unity engine: the immediate-mode GUI of the dev tools (nothing is drawn; controls return their input).
using System;

namespace UnityEngine
{
	public class GUIStyle
	{
		public GUIStyle()
		{
			name = string.Empty;
		}

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			fontSize = other.fontSize;
		}

		public string name { get; set; }
		public int fontSize { get; set; }
		public bool wordWrap { get; set; }
	}

	public class GUIContent
	{
		public GUIContent()
		{
			text = string.Empty;
		}

		public GUIContent(string text)
		{
			this.text = text;
		}

		public string text { get; set; }
		public string tooltip { get; set; }
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle box { get; set; } = new GUIStyle { name = "box" };
		public GUIStyle button { get; set; } = new GUIStyle { name = "button" };
		public GUIStyle toggle { get; set; } = new GUIStyle { name = "toggle" };
		public GUIStyle label { get; set; } = new GUIStyle { name = "label" };
		public GUIStyle textField { get; set; } = new GUIStyle { name = "textfield" };
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption()
		{
		}
	}

	public static class GUI
	{
		static GUISkin s_Skin;

		public static bool enabled { get; set; } = true;
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;

		public static GUISkin skin
		{
			get
			{
				if (s_Skin == null)
				{
					s_Skin = ScriptableObject.CreateInstance<GUISkin>();
				}
				return s_Skin;
			}
			set { s_Skin = value; }
		}
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption();
		}

		public static GUILayoutOption Height(float height)
		{
			return new GUILayoutOption();
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return false;
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			return text;
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			return value;
		}

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			return value;
		}

		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options)
		{
			return selected;
		}

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void BeginVertical(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
		{
		}
	}

	public static class GUILayoutUtility
	{
		public static Rect GetLastRect()
		{
			return new Rect(0f, 0f, 1f, 1f);
		}
	}

	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseMove = 2,
		MouseDrag = 3,
		KeyDown = 4,
		KeyUp = 5,
		ScrollWheel = 6,
		Repaint = 7,
		Layout = 8,
		Used = 12,
		Ignore = 11
	}

	public class Event
	{
		static readonly Event s_Current = new Event();

		public static Event current { get { return s_Current; } }

		public EventType type { get; set; } = EventType.Layout;
		public KeyCode keyCode { get; set; }
		public Vector2 mousePosition { get; set; }

		public void Use()
		{
			type = EventType.Used;
		}
	}
}
