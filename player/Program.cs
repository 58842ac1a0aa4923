// Stand-in for the Unity player: loads a scene and reads commands from standard input, one a line.
using System;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			RuntimePlatform platform;
			if (Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out platform))
				Application.platform = platform;
			Host.Start(args.Length > 0 ? args[0] : "Menu");
			string line;
			while (!Engine.Quitting && (line = Console.ReadLine()) != null)
				Console.Write(Host.Exec(line));
		}
	}
}
