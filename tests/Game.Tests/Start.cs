using System.IO;

// Starts the game as a user does (the host's scenes, loop and keyboard script) and returns what the screen printed.
public static class Start
{
	public static string Play(string script, int scene = 0, string prefs = null)
	{
		var output = new StringWriter();
		Program.Run(scene, prefs, new StringReader(script), output, true);
		return output.ToString();
	}
}
