// Stand-in for the Unity engine: the immediate-mode GUI of the dev tools (nothing is drawn; controls return their input).
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIStyle
	{
	}

	public class GUIContent
	{
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle toggle { get; set; } = new GUIStyle();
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
		public static Color backgroundColor { get; set; } = Color.white;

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
		static readonly HashSet<string> s_PendingClicks = new HashSet<string>();

		/// <summary>Called by the host: the next Button with this text returns true, once.</summary>
		public static void Click(string text)
		{
			s_PendingClicks.Add(text);
		}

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

		/// <summary>
		/// True once for each text the host passed to Click (a HashSet, so two Clicks before one
		/// Button give a single true); Unity instead returns true when a user clicks the button.
		/// </summary>
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			return s_PendingClicks.Remove(text);
		}

		/// <summary>
		/// Returns its input unchanged, as Toggle, HorizontalSlider, SelectionGrid and
		/// BeginScrollView do; Unity returns the value as the user has edited it.
		/// </summary>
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
		Repaint = 7,
		Layout = 8
	}

	public class Event
	{
		static readonly Event s_Current = new Event();

		public static Event current { get { return s_Current; } }

		public EventType type { get; set; } = EventType.Layout;
	}
}
