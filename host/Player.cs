// The start: the engine player's part — the REST backend stand-in, the first scene, frames, and the user's commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public class Player
	{
		#region constants
		public const float FrameLength = 1f / 30f;
		private const int MaxIOWaitMs = 15000;
		#endregion

		#region private members
		private Backend.BackendServer backend = null;
		#endregion

		#region public methods
		/// <summary>Starts the REST backend stand-in on loopback, registers the first scene's builder and loads it.</summary>
		public void Start()
		{
			int port;
			if (!int.TryParse(Environment.GetEnvironmentVariable("GAME_REST_PORT"), out port))
			{
				port = 8090;
			}
			if (Backend.BackendServer.Current == null)
			{
				backend = new Backend.BackendServer();
				backend.Start(port);
			}
			SceneManager.RegisterSceneBuilder(FirstScene.Name, FirstScene.Build);
			SceneManager.RegisterSceneBuilder(FirstScene.ToolsName, FirstScene.BuildTools);
			SceneManager.LoadScene(0);
		}

		public void Stop()
		{
			EngineHost.Quit();
			if (backend != null)
			{
				backend.Stop();
				backend = null;
			}
		}

		/// <summary>Runs frames for that much game time; a frame waits for the web requests in flight, as a fast network would answer (not while the servers hang).</summary>
		public void Wait(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameLength));
			for (int i = 0; i < frames; i++)
			{
				WaitForIO();
				EngineHost.Frame(FrameLength);
			}
			WaitForIO();
		}

		/// <summary>Runs one typed command; false on quit.</summary>
		public bool Execute(string line, TextWriter output)
		{
			string[] parts = line.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			string rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
			try
			{
				switch (parts[0])
				{
					case "wait":
						Wait(ParseFloat(rest));
						break;
					case "send":
						Send(rest, output);
						break;
					case "screen":
						output.Write(DescribeScreen());
						break;
					case "server":
						string[] serverArgs = rest.Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
						GameServer.Server.Instance.SendScripted(serverArgs[0], serverArgs.Length > 1 ? serverArgs[1] : "{}");
						break;
					case "touch":
						string[] touchArgs = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
						Touch(FindObject(touchArgs[0]), new Vector2(ParseFloat(touchArgs[1]), ParseFloat(touchArgs[2])));
						break;
					case "drag":
						string[] dragArgs = SplitObjectArgs(rest, 3);
						Drag(FindObject(dragArgs[0]), new Vector2(ParseFloat(dragArgs[1]), ParseFloat(dragArgs[2])));
						break;
					case "release":
						Release(FindObject(rest));
						break;
					case "click":
						GUILayout.Click(Unquote(rest));
						break;
					case "load":
						SceneManager.LoadScene(rest, LoadSceneMode.Additive);
						break;
					case "drop":
						GameServer.Server.Instance.DropConnection();
						break;
					case "hang":
						GameServer.Server.Instance.Hung = rest != "off";
						Backend.BackendServer.Current.Hung = rest != "off";
						break;
					case "pause":
						EngineHost.Pause(true);
						break;
					case "resume":
						EngineHost.Pause(false);
						break;
					case "quit":
						return false;
					default:
						output.WriteLine("unknown command: " + parts[0]);
						break;
				}
			}
			catch (Exception e)
			{
				output.WriteLine("command failed: " + e.Message);
			}
			return true;
		}

		/// <summary>What a bound button or NGUI event delivers: the object's SendMessage with no or one argument.</summary>
		public void Send(string commandArgs, TextWriter output)
		{
			string[] args = SplitObjectArgs(commandArgs, 3);
			GameObject target = FindObject(args[0]);
			if (target == null)
			{
				output.WriteLine("no active object " + args[0]);
				return;
			}
			if (args.Length < 3)
			{
				target.SendMessage(args[1], SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				target.SendMessage(args[1], ParseArgument(target, args[2]), SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>The current screen's name and the texts of the active labels on it and on any open alert or window.</summary>
		public string DescribeScreen()
		{
			StringBuilder text = new StringBuilder();
			ScreensManager screens = ScreensManager.Instance;
			text.AppendLine("screen: " + (screens != null ? screens.CurrentScreenName : "(none)"));
			UILabel[] labels = UnityEngine.Object.FindObjectsOfType<UILabel>();
			foreach (UILabel label in labels)
			{
				if (label.enabled && !string.IsNullOrEmpty(label.text))
				{
					text.AppendLine("  " + PathOf(label.transform) + ": " + label.text.Replace("\n", " | "));
				}
			}
			return text.ToString();
		}

		/// <summary>
		/// A finger put on the joystick (its centre on the screen, through the UI camera above it) that drags to
		/// the screen point and stays there until released; touching a held joystick again drags its finger on.
		/// Each joystick has its own finger, so both sticks can be held at once.
		/// </summary>
		public void Touch(GameObject joystick, Vector2 position)
		{
			int fingerId = joystick.GetInstanceID();
			List<UnityEngine.Touch> touches = new List<UnityEngine.Touch>(Input.touches);
			int index = touches.FindIndex(t => t.fingerId == fingerId);
			if (index < 0)
			{
				Camera camera = joystick.GetComponentInParent<Camera>();
				Vector2 down = camera != null ? (Vector2)camera.WorldToScreenPoint(joystick.transform.position) : position;
				touches.Add(new UnityEngine.Touch { fingerId = fingerId, position = down, phase = TouchPhase.Began });
				index = touches.Count - 1;
				Input.SetTouches(touches.ToArray());
				joystick.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				Wait(FrameLength);
			}
			touches[index] = new UnityEngine.Touch { fingerId = fingerId, position = position, deltaPosition = position - touches[index].position, phase = TouchPhase.Moved };
			Input.SetTouches(touches.ToArray());
			Wait(FrameLength);
			touches[index] = new UnityEngine.Touch { fingerId = fingerId, position = position, phase = TouchPhase.Stationary };
			Input.SetTouches(touches.ToArray());
		}

		/// <summary>A finger pressed on the object, moved by the delta over a few frames, and lifted.</summary>
		public void Drag(GameObject target, Vector2 delta)
		{
			const int steps = 5;
			UICamera.Press(target, true);
			for (int i = 0; i < steps; i++)
			{
				UICamera.Drag(target, delta / steps);
				Wait(FrameLength);
			}
			UICamera.Press(target, false);
		}

		/// <summary>The joystick's finger leaves the screen.</summary>
		public void Release(GameObject joystick)
		{
			int fingerId = joystick.GetInstanceID();
			joystick.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			List<UnityEngine.Touch> touches = new List<UnityEngine.Touch>(Input.touches);
			touches.RemoveAll(t => t.fingerId == fingerId);
			Input.SetTouches(touches.ToArray());
		}

		/// <summary>An active object by name or path; else the first active object of that name anywhere.</summary>
		public static GameObject FindObject(string nameOrPath)
		{
			GameObject found = GameObject.Find(nameOrPath);
			if (found != null)
			{
				return found;
			}
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				if (t.name == nameOrPath || PathOf(t).EndsWith("/" + nameOrPath))
				{
					return t.gameObject;
				}
			}
			return null;
		}
		#endregion

		#region private methods
		private static void WaitForIO()
		{
			int waited = 0;
			while (EngineHost.PendingWebRequests > 0 && waited < MaxIOWaitMs && Backend.BackendServer.Current?.Hung != true)
			{
				Thread.Sleep(2);
				waited += 2;
			}
		}

		/// <summary>The object's name or path first (in quotes when it holds spaces), then the rest split by spaces.</summary>
		private static string[] SplitObjectArgs(string text, int count)
		{
			if (!text.StartsWith("\""))
			{
				return text.Split(new char[] { ' ' }, count, StringSplitOptions.RemoveEmptyEntries);
			}
			int close = text.IndexOf('"', 1);
			List<string> args = new List<string>();
			args.Add(text.Substring(1, close - 1));
			args.AddRange(text.Substring(close + 1).Split(new char[] { ' ' }, count - 1, StringSplitOptions.RemoveEmptyEntries));
			return args.ToArray();
		}

		/// <summary>The text without its quotes when it is quoted ("" is the empty string).</summary>
		private static string Unquote(string text)
		{
			return text.Length > 1 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;
		}

		private static object ParseArgument(GameObject target, string arg)
		{
			if (Unquote(arg) != arg)
			{
				return Unquote(arg);
			}
			foreach (Transform child in target.GetComponentsInChildren<Transform>(true))
			{
				if (child != target.transform && (child.name == arg || PathOf(child).EndsWith("/" + arg)))
				{
					return child.gameObject;
				}
			}
			int i;
			if (int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
			{
				return i;
			}
			float f;
			if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out f))
			{
				return f;
			}
			bool b;
			if (bool.TryParse(arg, out b))
			{
				return b;
			}
			return arg;
		}

		private static float ParseFloat(string text)
		{
			return float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		private static string PathOf(Transform t)
		{
			string path = t.name;
			while (t.parent != null)
			{
				t = t.parent;
				path = t.name + "/" + path;
			}
			return path;
		}
		#endregion
	}
}
