using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class W10Scratch
{
	[Fact]
	public void Run()
	{
		if (!File.Exists("/tmp/w10/script.txt")) return;
		string[] cfg = File.ReadAllLines("/tmp/w10/cfg.txt");
		int m = int.Parse(cfg[0]);
		string prefs = "/tmp/w10/prefs.json";
		File.WriteAllText(prefs, "{\"currentMission\": " + m + "}");
		var output = new StringWriter();
		EngineLoop.Reset();
		EngineLoop.PrefsFile = prefs;
		var screen = new TextScreen(output, true);
		Scenes.Install(screen);
		if (cfg.Length > 1 && cfg[1] == "hook")
		{
			var b = EngineLoop.SceneBuilder;
			EngineLoop.SceneBuilder = i => { b(i); if (i >= 4 && i <= 6) SetPieces.Build(i - 3); };
		}
		EngineLoop.LoadScene(0);
		EngineLoop.Step(1 / 60f);
		GameMaster.Instance.ToCurrentMission();
		var ks = new KeyScript(screen);
		E_DepthChargeProjectile.Exploder ex = (p, e) => { var pl = GameMaster.Instance.players[0]; var b = UnityEngine.Object.FindObjectOfType<ESurfaceBomber>(); output.WriteLine($"   ## blast {p} player {pl.transform.position} dist {Vector3.Distance(p, pl.transform.position):0} target {(b && b.locker.Target ? b.locker.Target.name : "-")}"); };
		E_DepthChargeProjectile.Exploded += ex;
		foreach (string line in File.ReadAllLines("/tmp/w10/script.txt"))
		{
			if (line.StartsWith("probe"))
			{
				foreach (var expr in line.Substring(6).Split(';'))
					output.WriteLine("   ## " + Probe(expr.Trim()));
				continue;
			}
			if (line.StartsWith("kill "))
			{
				var go = GameObject.Find(line.Substring(5));
				var d = go ? go.GetComponentInChildren<Destructible>() : null;
				if (d) d.Hit(d.HP + 1, 10);
				output.WriteLine("   ## killed " + line.Substring(5) + " " + (d != null));
				continue;
			}
			if (line.StartsWith("killtargets"))
			{
				foreach (var t in GameObject.FindGameObjectsWithTag("ObjectiveTarget")) { var d = t.GetComponent<Destructible>(); if (d) d.Hit(d.HP + 1, 10); }
				continue;
			}
			if (line.StartsWith("tp "))
			{
				var go = GameObject.Find(line.Substring(3));
				GameMaster.Instance.players[0].transform.position = go.transform.position;
				continue;
			}
			ks.Run(new StringReader(line));
		}
		E_DepthChargeProjectile.Exploded -= ex;
		output.WriteLine("exceptions: " + EngineLoop.Exceptions.Count);
		foreach (var e in EngineLoop.Exceptions.Take(5)) output.WriteLine(e.ToString());
		File.WriteAllText("/tmp/w10/out.txt", output.ToString());
	}

	static string Probe(string name)
	{
		if (name == "player") { var p = GameMaster.Instance.players[0]; return p ? $"player t={Time.time:0.0} pos={p.transform.position} hp={p.Me.HP}" : "no player"; }
		if (name.StartsWith("count ")) return name + " = " + EngineLoop.AllObjects.Count(g => g.name == name.Substring(6)) + " comps " + UnityEngine.Object.FindObjectsOfType<DestructibleComposite>().Length;
		var go = EngineLoop.AllObjects.FirstOrDefault(g => g.name == name);
		if (go == null) return name + ": none";
		var d = go.GetComponent<Destructible>();
		return $"{name} t={Time.time:0.0} active={go.activeInHierarchy} pos={go.transform.position} lpos={go.transform.localPosition} tag={go.tag}" + (d ? $" hp={d.HP}" : "");
	}
}
