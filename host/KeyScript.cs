using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// Runs the keyboard script: wait SECONDS, key KEY, hold KEY SECONDS, quit.
public class KeyScript
{
	readonly TextScreen screen;

	public KeyScript(TextScreen screen)
	{
		this.screen = screen;
	}

	public int Run(TextReader reader)
	{
		string line;
		while (!EngineLoop.QuitRequested && (line = reader.ReadLine()) != null)
		{
			string[] word = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (word.Length == 0 || word[0].StartsWith("#"))
				continue;
			switch (word[0])
			{
				case "wait": Run(Seconds(word[1])); break;
				case "key": Press(Key(word[1]), Program.FrameTime); break;
				case "hold": Press(Key(word[1]), Seconds(word[2])); break;
				case "quit": return 0;
				default: Console.Error.WriteLine("unknown command: " + line); return 2;
			}
		}
		return 0;
	}

	void Press(KeyCode key, float seconds)
	{
		EngineLoop.SetKey(key, true);
		Run(Math.Max(seconds, Program.FrameTime));
		EngineLoop.SetKey(key, false);
		Run(Program.FrameTime);
	}

	// Runs frames at 60 per second of game time until the time has passed or the game quits.
	void Run(float seconds)
	{
		int frames = Math.Max(1, (int)Math.Round(seconds / Program.FrameTime));
		for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
		{
			EngineLoop.Step(Program.FrameTime);
			screen.Refresh();
		}
	}

	static float Seconds(string s)
	{
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static KeyCode Key(string s)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), s, true);
	}
}
