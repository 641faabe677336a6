using Fleece;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// What the Fleece sample scenes share: the run's Fleece settings with the sample's story active, and key-pressed buttons.
public static class FleeceSample
{
	public static void Use(string story)
	{
		Story.settings = SceneKit.Asset<Settings>("Resources/Fleece/FleeceSettings");
		Story.active = SceneKit.Asset<Story>(story);  // Jumpers find their passages in the active story.
	}

	// A button labelled "[KEY] label" by a child Text, clicked by that key through keys.
	public static Button AddButton(string name, string label, Transform parent, KeyButtons keys, KeyCode key, UnityAction click)
	{
		GameObject go = SceneKit.Obj(name, parent);
		Button button = go.Add<Button>();
		button.onClick.AddListener(click);
		SceneKit.Obj(name, go.transform).Add<Text>("text", "[" + key + "] " + label);
		keys.Map(key, button);
		return button;
	}
}
