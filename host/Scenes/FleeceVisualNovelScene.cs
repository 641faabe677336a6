/*
 * Builds the visual-novel sample scene. It points the sample at its data and creates the choice
 * and NPC templates once, then lays out a canvas with two background images and their caption,
 * name and text boxes, a continue prompt and a choice box. All of these, with backgrounds, music
 * and clips loaded by name, go to one FleeceVisualNovelExample.
 */
using System.Collections.Generic;
using Fleece;
using UnityEngine;
using UnityEngine.UI;

// FleeceVisualNovelExample: backgrounds (captioned as text), name and text boxes, a choice menu, and an NPC that T talks to.
public static class FleeceVisualNovelScene
{
	/// <summary>
	/// Cached across Build calls; MakeTemplates creates each template only while its field is still
	/// null.
	/// </summary>
	static Text choiceTemplate;
	static FleeceVisualNovelNPC annTemplate;

	public static void Build()
	{
		FleeceSample.Use("Data/Samples/FleeceVisualNovel");
		// Must run before the Add call below, which reads choiceTemplate and annTemplate;
		// otherwise both would be passed as null.
		MakeTemplates();
		Transform canvas = SceneKit.Obj("canvas").transform;

		Image bg1 = SceneKit.Obj("background1", canvas).Add<Image>();
		Image bg2 = SceneKit.Obj("background2", canvas).Add<Image>();
		GameObject caption = SceneKit.Obj("background", canvas);
		caption.Add<Text>();
		caption.Add<SpriteCaption>("images", new[] { bg1, bg2 });

		GameObject npcs = SceneKit.Obj("npcs", canvas);
		GameObject nameBox = SceneKit.Obj("nameBox", canvas);
		GameObject textBox = SceneKit.Obj("textBox", canvas);
		GameObject prompt = SceneKit.Obj("continue", canvas);
		prompt.Add<Text>("text", "[Space] continue");
		GameObject choiceBox = SceneKit.Obj("choiceBox", canvas);
		GameObject choiceHelp = SceneKit.Obj("choose", choiceBox.transform);
		choiceHelp.Add<Text>("text", "[UpArrow] [DownArrow] pick, [Space] choose");
		Transform choiceList = SceneKit.Obj("choices", choiceBox.transform).transform;

		GameObject vnGo = SceneKit.Obj("visualNovel");
		// Added first so that the "bgm" argument, read through GetComponent, finds this source.
		vnGo.Add<AudioSource>();
		vnGo.Add<FleeceVisualNovelExample>(
			"textBox", textBox, "nameBox", nameBox, "continuePrompt", prompt,
			"textMesh", SceneKit.Obj("text", textBox.transform).Add<Text>(),
			"nameTextMesh", SceneKit.Obj("name", nameBox.transform).Add<Text>(),
			"choiceBox", choiceBox, "choiceParent", choiceList,
			"choiceCursor", SceneKit.Obj("cursor", choiceBox.transform).Add<RectTransform>(),
			"choicePrefab", choiceTemplate,
			"npcParent", npcs.transform,
			"allNPCs", new[] { new FleeceVisualNovelExample.NPC { name = "ann", prefab = annTemplate } },
			"activeNPCs", new List<FleeceVisualNovelNPC>(),
			"startJumper", new Jumper { id = 1 },
			"backgroundRenderer", bg1, "backgroundRenderer2", bg2,
			"backgrounds", new[] { Background("beach"), Background("cave"), Background("village") },
			"bgm", vnGo.GetComponent<AudioSource>(),
			"bgms", new[] { Music("waves"), Music("market") },
			"menuMoveClip", Clip("move"), "continueClip", Clip("continue"),
			"voiceSource", SceneKit.Obj("voice", vnGo.transform).Add<AudioSource>(),
			"voiceClips", new[] { new FleeceVisualNovelExample.VoiceClip { name = "ann_hello", clip = Clip("ann_hello") } });
	}

	static void MakeTemplates()
	{
		if (choiceTemplate == null)
			choiceTemplate = EngineLoop.Prefab(SceneKit.Obj("choice")).Add<Text>();
		if (annTemplate == null)
		{
			// Ann: her portrait is a text; a click on her (key T) makes her talk.
			GameObject ann = EngineLoop.Prefab(SceneKit.Obj("ann"));
			// The component created here is also the target of the button listener below, so it
			// must exist before that call.
			annTemplate = ann.Add<FleeceVisualNovelNPC>("myJumper", new Jumper { id = 5 });
			SceneKit.Obj("portrait", ann.transform).Add<Text>("text", "Ann stands here. [T] talk to her");
			Button button = ann.Add<Button>();
			// Clicks call Talk on this template's component.
			button.onClick.AddListener(annTemplate.Talk);
			// Maps the T key to the button, so pressing T triggers the same click.
			ann.Add<KeyButtons>().Map(KeyCode.T, button);
		}
	}

	static FleeceVisualNovelExample.Background Background(string name)
	{
		// Background("cave") loads the sprite at "Data/Samples/Backgrounds/cave".
		return new FleeceVisualNovelExample.Background { name = name, sprite = SceneKit.Asset<Sprite>("Data/Samples/Backgrounds/" + name) };
	}

	static FleeceVisualNovelExample.BackgroundMusic Music(string name)
	{
		// The track name is also the clip name, so Music("waves") loads
		// "Data/Samples/Audio/waves", the same folder as the sound effects.
		return new FleeceVisualNovelExample.BackgroundMusic { name = name, clip = Clip(name) };
	}

	static AudioClip Clip(string name)
	{
		return SceneKit.Asset<AudioClip>("Data/Samples/Audio/" + name);
	}
}
