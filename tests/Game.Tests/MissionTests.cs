using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class MissionTests
{
	readonly ITestOutputHelper log;
	public MissionTests(ITestOutputHelper log) { this.log = log; }

	[Fact]
	public void Scratch()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "w7prefs.json");
		File.WriteAllText(prefs, "{\"currentMission\": 1}");
		var output = new StringWriter();
		EngineLoop.Reset();
		EngineLoop.PrefsFile = prefs;
		var screen = new TextScreen(output, true);
		Scenes.Install(screen);
		EngineLoop.LoadScene(0);
		EngineLoop.Step(1 / 60f);
		GameMaster.Instance.ToCurrentMission();
		string script = File.Exists("/tmp/w7/script.txt") ? File.ReadAllText("/tmp/w7/script.txt") : "wait 20\n";
		var ks = new KeyScript(screen);
		bool hooked = false;
		foreach (string line in script.Split('\n'))
		{
			if (!hooked && UnityEngine.Object.FindObjectsOfType<ETurret>().Length > 0) { hooked = true; foreach (var t in UnityEngine.Object.FindObjectsOfType<ETurret>()) { var tt = t; tt.Me.onDestroyed += (dd, l) => output.WriteLine("   ## HIT " + tt.name + " layer " + l + " at " + Time.time + "\n" + string.Join(",", Physics.OverlapSphere(tt.transform.position, 30).Select(c => c.name + "/" + c.gameObject.layer + "/" + c.isTrigger + "/" + c.gameObject.activeSelf))); } }
			ks.Run(new StringReader(line));
			var p = GameMaster.Instance.players[0];
			var tur = UnityEngine.Object.FindObjectsOfType<ETurret>();
			output.WriteLine("   ## turrets: " + string.Join(", ", tur.Select(t => t.name + " lock=" + (t.tLocker.Target ? t.tLocker.Target.name : "-") + " hp=" + t.Me.HP)) + " shells=" + EngineLoop.AllObjects.Count(g => g.name.StartsWith("shell")) + " rounds=" + EngineLoop.AllObjects.Count(g => g.name.StartsWith("round")) + " exc=" + EngineLoop.Exceptions.Count);
			foreach (var sh in EngineLoop.AllObjects.Where(g => g.name.StartsWith("shell") && g.activeSelf).Take(3)) output.WriteLine("   ## shell " + sh.transform.position + " fwd " + sh.transform.forward + " layer " + sh.layer + " tgt " + (sh.GetComponent<AutoMove>().target ? sh.GetComponent<AutoMove>().target.name : "-"));
			if (p) output.WriteLine($"   ## t={Time.time:0.0} pos={p.transform.position} fwd={p.transform.forward} hp={p.Me.HP} sub={p.Submersed} : {line}");
		}
		File.WriteAllText("/tmp/w7/out.txt", output.ToString());
	}
}

public class Spy : MonoBehaviour { public TextWriter log; void OnTriggerEnter(Collider c) { log.WriteLine("   ## SPY " + name + " <- " + c.name + " layer " + c.gameObject.layer + " at " + Time.time); } }
