// The start: does what the engine's player does — builds the first scene, runs frames, prints the log — and takes
// the user's input as typed commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.OutputEncoding = System.Text.Encoding.UTF8;
			Application.logMessageReceived += (condition, stackTrace, type) =>
			{
				Console.WriteLine(type == LogType.Log ? condition : "[" + type + "] " + condition);
				if (type == LogType.Exception && Environment.GetEnvironmentVariable("GAME_STACK_TRACES") == "1")
				{
					Console.WriteLine(stackTrace);
				}
			};
			Player player = new Player();
			player.Start();
			Console.WriteLine("> started; commands: wait <s>, send <object> <method> [arg], screen, server <cmd> <json>, touch <object> <x> <y>, release <object>, drag <object> <dx> <dy>, click <text>, drop, hang on|off, load <scene>, pause, resume, quit");
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				Console.WriteLine("> " + line);
				if (!player.Execute(line, Console.Out))
				{
					break;
				}
			}
			player.Stop();
			return 0;
		}
	}
}
