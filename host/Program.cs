using System;
using System.IO;
using UnityEngine;

// The start: plays Unity's part. Registers the scenes, loads the first one, runs the frame loop at
// 60 frames per second of game time, feeds the keyboard script and prints the text screen.
public static class Program
{
	public const float FrameTime = 1f / 60f;

	public static int Main(string[] args)
	{
		string scene = "0", prefs = null, input = null;
		int seed = 0;
		bool log = false;
		for (int i = 0; i < args.Length; i++)
		{
			switch (args[i])
			{
				case "--scene": scene = args[++i]; break;
				case "--prefs": prefs = args[++i]; break;
				case "--seed": seed = int.Parse(args[++i]); break;
				case "--input": input = args[++i]; break;
				case "--log": log = true; break;
				case "--help": case "-h": Console.WriteLine(Help()); return 0;
				default: Console.Error.WriteLine("unknown option " + args[i] + "\n" + Help()); return 2;
			}
		}
		int index;
		if (!int.TryParse(scene, out index) && !Scenes.Named.TryGetValue(scene, out index))
		{
			Console.Error.WriteLine("unknown scene " + scene + "\n" + Help());
			return 2;
		}
		TextReader reader = input != null ? new StreamReader(input) : Console.In;
		return Run(index, prefs, reader, Console.Out, log, seed);
	}

	// Starts at a scene with Random at the seed and plays the keyboard script; tests start the game the same way.
	public static int Run(int scene, string prefs, TextReader script, TextWriter output, bool log = false, int seed = 0)
	{
		EngineLoop.Reset(seed);
		EngineLoop.PrefsFile = prefs;
		var screen = new TextScreen(output, log);
		Scenes.Install(screen);
		EngineLoop.LoadScene(scene);
		screen.Refresh();
		return new KeyScript(screen).Run(script);
	}

	static string Help()
	{
		return "dotnet run --project host [-- --scene NAME|INDEX] [--prefs FILE] [--seed N] [--input FILE] [--log]\n"
			+ "Keyboard script (standard input or --input FILE), one command a line:\n"
			+ "  wait SECONDS | key KEY | hold KEY SECONDS | quit      (KEY: a Unity KeyCode name, e.g. Return, UpArrow, Z)\n"
			+ "Scenes: 0 (the game) or " + string.Join(", ", Scenes.Named.Keys) + "\n"
			+ "Key map (player 0):\n" + Rewired.ReInput.KeyMapText;
	}
}
