using System.Linq;
using Fleece;
using UnityEngine;
using static SceneKit;

// The radio of a mission scene (3 + m, and the tutorial's mission 0), built by MissionScene.Build after its layout:
// the HUD's radio (a DialogueController for plot lines and the tutorial's), the ConversationManager that feeds it and
// the wingmen's radios from the mission's MissionChatter, and the mission's cues: in mission 1 a CueDialogueOnDestroy
// on the blockade guns, in mission 2 wingman-specific JumperTriggers before the sonar net, heard by the wingman's radio
// and by the radio log (RadioChatterDialogViewer). Each wingman panel holds its own radio (WingmanRadio).
public static class RadioScene
{
	public static void Build(int m)
	{
		// Plot only: wingman chatter goes to the wingman panels. Fire1 goes on, except in the tutorial, which waits for
		// the auto-proceed end of each of its trees; no speed-read here, as the typewriter's SpeedRead ends the line at
		// once and the same press would then skip it.
		DialogueController radio = Radio("radio", null, "receivePlotChatter", true, "allowButton", m != 0, "allowSpeedRead", false);
		if (m != 0)
			SceneKit.Set(radio, "readyToProceedIndic", Label(radio.transform, "radio ready", "[Z] next", false));
		SceneKit.Obj("ConversationManager").Add<ConversationManager>();

		switch (m)
		{
			case 1:
				var guns = Object.FindObjectsOfType<Destructible>().Where(d => d.name.StartsWith("BLOCKADE GUN")).ToList();
				SceneKit.Obj("guns down cue").Add<CueDialogueOnDestroy>("jumperToTrigger", new Jumper { id = 40130 }, "isPlot", true, "targets", guns);
				break;
			case 2:
				// Across the way before the sonar net: one trigger per wingman who has a line here (Virgo, Pisces).
				foreach (int w in new[] { 0, 3 })
				{
					GameObject go = SceneKit.Obj("net ahead " + w, null, new Vector3(0, -300, 3300));
					go.layer = SceneKit.IgnoreRaycast;
					BoxCollider box = go.Add<BoxCollider>();
					box.size = new Vector3(4000, 4000, 200);
					box.isTrigger = true;
					go.Add<JumperTrigger>("jumper", new Jumper { id = 40240 + w }, "plot", false, "limitToWingman", w);
				}
				GameObject log = SceneKit.Obj("radio log");
				log.Add<RadioChatterDialogViewer>("jumper", new Jumper(), "speaker", Stm(log.transform, "radio log speaker", 0.02f, "OPEN CHANNEL"),
					"line", Stm(log.transform, "radio log line", 0.02f), "buttonY", Label(log.transform, "radio log button Y", "[Y] assent", false),
					"buttonN", Label(log.transform, "radio log button N", "[N] dissent", false));
				break;
		}
	}

	// The radio on a wingman panel: that wingman's chatter and stingers (WingmanUI.Set binds it to the wingman).
	public static DialogueController WingmanRadio(Transform panel)
	{
		return Radio("wingman radio", panel, "receiveWingmanChatter", true, "allowButton", false);
	}

	// A dialogue box: speaker with portrait, line, two choice lines with their Y/N buttons, the ready indicators,
	// sounds. Lines go on by themselves 3 s after typing ends; Fire1 speed-reads; an unanswered choice takes N after 4 s.
	static DialogueController Radio(string name, Transform parent, params object[] settings)
	{
		Transform box = SceneKit.Obj(name, parent).transform;
		DialogueController dc = box.gameObject.Add<DialogueController>("jumper", new Jumper(),
			"speaker", Stm(box, name + " speaker", 0.02f), "line", Stm(box, name + " line", 0.02f),
			"choiceLines", new[] { Stm(box, name + " choice Y", 0.02f), Stm(box, name + " choice N", 0.02f) },
			"buttonY", Label(box, name + " button Y", "[Y] assent", false), "buttonN", Label(box, name + " button N", "[N] dissent", false),
			"readyToMakeChoiceIndic", Label(box, name + " choose", "choose: Y or N", false),
			"icon", SceneKit.Obj(name + " portrait", box).Add<SpriteRenderer>(),
			"autoProceed", true, "allowSpeedRead", true, "timedResponse", true,
			"icoAwacs", SceneKit.Asset<Sprite>("Data/Art/Portraits/Awacs"), "icoAdmiral", SceneKit.Asset<Sprite>("Data/Art/Portraits/Anders"),
			"icoAries", SceneKit.Asset<Sprite>("Data/Art/Portraits/Aries"),
			"eReceived", "event:/UI/DialogueReceived", "eShowOptions", "event:/UI/ShowOptions", "ePickOption", "event:/UI/PickOption",
			"eRead", "event:/UI/DialogueRead", "fAudio", Emitter(box, name + " sound", ""), "fRead", Emitter(box, name + " read sound", ""),
			"fUrgent", Emitter(box, name + " urgent sound", "event:/UI/Urgent"));
		for (int i = 0; i < settings.Length; i += 2)
			SceneKit.Set(dc, (string)settings[i], settings[i + 1]);
		return dc;
	}
}
