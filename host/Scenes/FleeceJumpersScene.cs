using Fleece;
using UnityEngine;
using UnityEngine.UI;

// JumperSample signs showing their passages, and a FleeceDialogueExample box that JumperSetter buttons restart.
public static class FleeceJumpersScene
{
	public static void Build()
	{
		Transform canvas = SceneKit.Obj("canvas").transform;
		KeyButtons keys = canvas.gameObject.Add<KeyButtons>();
		GameObject box = SceneKit.Obj("box", canvas);
		FleeceDialogueExample dialogue = SceneKit.Obj("dialogueBox").Add<FleeceDialogueExample>(
			"startJumper", new Jumper { id = 1 }, "box", box,
			"dialogueText", SceneKit.Obj("dialogue", box.transform).Add<Text>());
		SceneKit.Obj("help", canvas).Add<Text>("text", "[Space] continue, [Alpha1] [Alpha2] choose");

		// Signs are created before the story loads below, because loading the story is what fills
		// them.
		Sign("north sign", 4);
		Sign("south sign", 5);
		// Key N or S restarts the dialogue box from passage 2 or 3.
		Setter("go north", "Start at the north road", KeyCode.N, 2, dialogue, canvas, keys);
		Setter("go south", "Start at the south road", KeyCode.S, 3, dialogue, canvas, keys);

		// Loading the story revalidates every jumper (Jumper.UpdateAll), which fills the signs.
		FleeceSample.Use("Data/Samples/FleeceJumpers");
	}

	static void Sign(string name, int passage)
	{
		GameObject sign = SceneKit.Obj(name);
		sign.Add<TextMesh>();
		sign.Add<JumperSample>("jumper", new Jumper { id = passage });
	}

	static void Setter(string name, string label, KeyCode key, int passage, FleeceDialogueExample dialogue, Transform canvas, KeyButtons keys)
	{
		JumperSetter setter = null;
		// The lambda reads setter only when the button is clicked, so setter can be assigned on
		// the next line, after the button exists.
		Button button = FleeceSample.AddButton(name, label, canvas, keys, key, () => setter.SetJumper());
		setter = button.gameObject.Add<JumperSetter>("dialogueBox", dialogue, "jumper", new Jumper { id = passage });
	}
}
