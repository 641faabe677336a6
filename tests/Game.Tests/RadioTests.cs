using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RadioTests
{
	[Fact]
	public void Scratch()
	{
		string prefs = "/tmp/w11/prefs.json";
		if (!File.Exists(prefs)) File.WriteAllText(prefs, "{\"currentMission\": 1}");
		var output = new StringWriter();
		EngineLoop.Reset();
		EngineLoop.PrefsFile = prefs;
		var screen = new TextScreen(output, true);
		Scenes.Install(screen);
		var b = EngineLoop.SceneBuilder;
		EngineLoop.SceneBuilder = i =>
		{
			b(i);
			if (i >= 4 && i <= 6)
			{
				RadioScene.Build(i - 3);
				var ui = (GameObject)typeof(MissionScene).GetField("uiPrefab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
				var pc = ui.GetComponent<PlayerUIController>();
				var panel = (GameObject)typeof(PlayerUIController).GetField("wingmanUIPrefab", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public).GetValue(pc);
				if (panel.GetComponentInChildren<DialogueController>(true).name != "wingman radio")
					SceneKit.Set(panel.GetComponent<WingmanUI>(), "dialogue", RadioScene.WingmanRadio(panel.transform));
			}
		};
		EngineLoop.LoadScene(0);
		EngineLoop.Step(1 / 60f);
		GameMaster.Instance.ToCurrentMission();
		string script = File.Exists("/tmp/w11/script.txt") ? File.ReadAllText("/tmp/w11/script.txt") : "wait 20\n";
		new KeyScript(screen).Run(new StringReader(script));
		File.WriteAllText("/tmp/w11/out.txt", output.ToString() + "\nEXC:\n" + string.Join("\n", EngineLoop.Exceptions));
	}
}
