using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Starts the game as a user does (the host's scenes, loop and keyboard script) and returns what the screen printed;
// with the helpers the tests share: a prefs file, frames stepped by hand, and the screen's lines read back.
public static class Start
{
	public static string Play(string script, int scene = 0, string prefs = null)
	{
		var output = new StringWriter();
		Program.Run(scene, prefs, new StringReader(script), output, true);
		return output.ToString();
	}

	// A new prefs file's path, the file holding json (none for null: a fresh start).
	public static string Prefs(string json = null)
	{
		string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		if (json != null)
			File.WriteAllText(path, json);
		return path;
	}

	// Steps the loop at 60 frames a second for that much game time.
	public static void Wait(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds * 60); i++)
			EngineLoop.Step(Program.FrameTime);
	}

	// Presses and releases a key for one frame, then lets a second pass.
	public static void Press(KeyCode key)
	{
		EngineLoop.SetKey(key, true);
		Wait(Program.FrameTime);
		EngineLoop.SetKey(key, false);
		Wait(1f);
	}

	// Steps the loop until done holds, for at most that much game time.
	public static void Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 60 && !done(); i++)
			EngineLoop.Step(Program.FrameTime);
		Assert.True(done(), "timed out");
	}

	// Each part stands in the screen after the one before it.
	public static void InOrder(string screen, params string[] parts)
	{
		int at = 0;
		foreach (string part in parts)
		{
			int found = screen.IndexOf(part, at, StringComparison.Ordinal);
			Assert.True(found >= 0, "missing, or out of order: " + part + "\n" + screen);
			at = found + part.Length;
		}
	}

	// What the text named name showed, line by line, without the time.
	public static string[] Lines(string output, string name)
	{
		return output.Split('\n').Where(l => l.Contains("] " + name + ": ")).Select(l => l.Substring(l.IndexOf(": ") + 2).Trim()).ToArray();
	}
}
