using System.Collections.Generic;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

// Scene 2: the main menu. MainMenuFlowController with one traverser per MainMenuState on a sliding rail
// (main, campaign, control scheme, level select, options, training prompt), the subtitle, the header, the
// pilot who walks off on New game, MMNonEssentials, and OptionsMenuController's canvas panel (never shown).
public static class MainMenuScene
{
	static readonly string[] Volume = Enumerable.Range(0, 11).Select(i => i.ToString()).ToArray();

	public static void Build()
	{
		GameObject root = SceneKit.Obj("MainMenu");
		Transform rail = SceneKit.Obj("SelectionRail", root.transform).transform;

		Transform main = Column(rail, "main menu", 0);
		UITraverser uiMain = Finish<UITraverser>(main, MainMenuState.main, 1,
			Button(main, "main_training", "Training", -1), Button(main, "main_campaign", "Campaign", 0),
			Button(main, "main_levelSelect", "Level select", 1), Button(main, "main_options", "Options", 2),
			Button(main, "main_credits", "Credits", 3), Button(main, "main_exit", "Exit", 4));

		// The code greys Continue's MeshRenderer and SuperTextMesh on a first run.
		Transform campaign = Column(rail, "campaign", 12);
		UITraverser uiCampaign = Finish<UITraverser>(campaign, MainMenuState.campaign, 0,
			Button(campaign, "campaign_continue", "Continue", 1, true), Button(campaign, "campaign_newGame", "New game", 0, true));

		Transform scheme = Column(rail, "control scheme", 24);
		UITraverser uiScheme = Finish<UITraverser>(scheme, MainMenuState.controlScheme, 1,
			Button(scheme, "scheme_novice", "Novice", 0), Button(scheme, "scheme_virtuoso", "Virtuoso", 1));

		// Mission m is scene 3 + m = Data + 4; the last mission is locked.
		Transform levels = Column(rail, "level select", 36);
		var entries = new List<UIControlItem>();
		for (int m = 1; m < BootScene.Missions.Length; m++)
		{
			var item = Button(levels, "level_" + m, SceneKit.Asset<Mission>("Data/Missions/" + BootScene.Missions[m]).MissionName, m - 1);
			SceneKit.Set(item, "allowPress", m < BootScene.Missions.Length - 1);
			entries.Add(item);
		}
		UITraverser uiLevels = Finish<UITraverser>(levels, MainMenuState.levelSelect, 0, entries.ToArray());

		// OptionsTraverser fills the bars and Controls[2..5] at Start: the bars must start before it (they
		// subscribe to their own changes), the other toggles after it (their Start re-raises their value).
		Transform options = Column(rail, "options", -12);
		UISegmentedBar bgm = Bar(options, "option_bgm", "Music volume", "music volume");
		UISegmentedBar sfx = Bar(options, "option_sfx", "Effects volume", "effects volume");
		var uiOptions = options.gameObject.Add<OptionsTraverser>("bgmBar", bgm, "sfxBar", sfx);
		string[] res = Screen.resolutions.Select(r => r.width + "x" + r.height).ToArray();
		Finish(uiOptions, MainMenuState.options, 0, bgm, sfx,
			Toggle(options, "option_postprocessing", "Post-processing", "post-processing", 1, true, "off", "on"),
			Toggle(options, "option_AA", "Anti-aliasing", "anti-aliasing", 2, false, "off", "low", "medium", "high"),
			Toggle(options, "option_res", "Resolution", "resolution", res.Length - 1, false, res),
			Toggle(options, "option_screenMode", "Screen mode", "screen mode", 1, true, "windowed", "fullscreen"),
			Toggle(options, "option_framecap", "Frame cap", "frame cap", 0, false, "60 fps", "30 fps"),
			Button(options, "options_exit", "Back", -1));
		uiOptions.ExitControl = uiOptions.Controls[7];

		Transform ask = Column(rail, "training prompt", 48);
		UITraverser uiAsk = Finish<UITraverser>(ask, MainMenuState.askForTutorial, 0,
			Button(ask, "ask_training", "Training", 0), Button(ask, "ask_skip", "Skip training", 1));

		var subtitle = SceneKit.Obj("subtitle", uiMain.bespokeSelector.transform).Add<SuperTextMesh>("readDelay", 0.01f);
		GameObject header = SceneKit.Obj("Header", root.transform, new Vector3(0, 3, 0));
		var headers = new MMHeader[7];
		for (int i = 0; i < headers.Length; i++)
			headers[i] = new MMHeader { frames = new[] { new Mesh { name = "header" + i + "a" }, new Mesh { name = "header" + i + "b" } } };

		GameObject pilot = SceneKit.Obj("Pilot", root.transform, new Vector3(0, 0, -4));
		pilot.Add<StudioEventEmitter>();
		var body = pilot.Add<HangarRunner>("eWalk", "event:/Footsteps/Walk", "eRun", "event:/Footsteps/Run");
		var mark = SceneKit.Obj("HangarDoorMark", root.transform, new Vector3(0, 0, 16)).Add<RunnerMark>("friendlyName", "hangar door");

		root.Add<MainMenuFlowController>(
			"ui", new[] { uiMain, uiCampaign, uiScheme, uiLevels, uiOptions, uiAsk }, "uiCampaign", uiCampaign,
			"subtitle", subtitle, "playerBody", body, "mark", mark,
			"mrHeader", header.Add<MeshRenderer>(), "mfHeader", header.Add<MeshFilter>(), "headers", headers,
			"selectionRail", rail);

		GameObject camera = SceneKit.Obj("MenuCamera", root.transform, new Vector3(0, 1, -10));
		root.Add<MMNonEssentials>("ppl", camera.Add<PostProcessLayer>(),
			"underlay", SceneKit.Obj("Underlay", root.transform).Add<SpriteRenderer>(),
			"underlayColors", Enumerable.Range(0, 9).Select(i => Color.Lerp(new Color(0.1f, 0.2f, 0.4f, 1), new Color(0.6f, 0.1f, 0.1f, 1), i / 8f)).ToArray());

		OptionsPanel(root.transform);
	}

	// A menu's column on the rail, at the x that brings it under the camera when the rail reaches its state.
	static Transform Column(Transform rail, string name, float x)
	{
		return SceneKit.Obj(name, rail, new Vector3(x, 0, 0)).transform;
	}

	// A menu item: a plate, a label (UI Text, or SuperTextMesh where the code greys it) and a highlight image.
	static UIControlItem Button(Transform menu, string name, string label, int data, bool stmLabel = false)
	{
		GameObject go = Plate(menu, name, label, stmLabel);
		return go.Add<UIControlItem>("data", data);
	}

	static GameObject Plate(Transform menu, string name, string label, bool stmLabel = false)
	{
		GameObject go = SceneKit.Obj(name, menu, new Vector3(0, -0.6f * menu.childCount, 0));
		go.Add<MeshRenderer>().sharedMaterial = new Material { name = "MenuPlate" };
		GameObject text = SceneKit.Obj(menu.name + " item", go.transform);
		if (stmLabel)
			text.Add<SuperTextMesh>().text = label;
		else
			text.Add<Text>("text", label);
		SceneKit.Obj("highlight", go.transform).Add<Image>();
		return go;
	}

	// A choice toggled with left/right; its value shows in a SuperTextMesh named after the setting.
	static ToggleControl Toggle(Transform menu, string name, string label, string valueName, int value, bool wrap, params string[] values)
	{
		GameObject go = Plate(menu, name, label);
		var shown = SceneKit.Obj(valueName, go.transform, new Vector3(2, 0, 0)).Add<SuperTextMesh>();
		return Dirs(go.Add<ToggleControl>("valueText", shown, "values", values, "currentValue", value, "wrapAround", wrap));
	}

	// A volume from 0 to 10 shown as ten segments and a percentage.
	static UISegmentedBar Bar(Transform menu, string name, string label, string valueName)
	{
		GameObject go = Plate(menu, name, label);
		GameObject segments = SceneKit.Obj("segments", go.transform, new Vector3(2, 0, 0));
		for (int i = 0; i < 10; i++)
			SceneKit.Obj("segment" + i, segments.transform, new Vector3(0.2f * i, 0, 0)).Add<MeshRenderer>();
		var bar = segments.Add<SegmentedBar>("on", new Material { name = "SegmentOn" }, "off", new Material { name = "SegmentOff" });
		var shown = SceneKit.Obj(valueName, go.transform, new Vector3(4.5f, 0, 0)).Add<SuperTextMesh>();
		return Dirs(go.Add<UISegmentedBar>("bar", bar, "superText", shown, "values", Volume, "currentValue", 7));
	}

	static T Dirs<T>(T toggle) where T : ToggleControl
	{
		SceneKit.Set(toggle, "advanceDir", Dir.down);
		SceneKit.Set(toggle, "previousDir", Dir.up);
		SceneKit.Set(toggle, "increaseDir", Dir.right);
		SceneKit.Set(toggle, "decreaseDir", Dir.left);
		return toggle;
	}

	// The traverser of a column: items linked up/down, a selector, the text and image responders on the items.
	static T Finish<T>(Transform menu, MainMenuState state, int first, params UIControlItem[] items) where T : UITraverser
	{
		return Finish(menu.gameObject.Add<T>(), state, first, items);
	}

	static T Finish<T>(T t, MainMenuState state, int first, params UIControlItem[] items) where T : UITraverser
	{
		Link(items);
		var selector = SceneKit.Obj("selector", t.transform);
		SceneKit.Set(t, "controls", items);
		SceneKit.Set(t, "initCurrent", first);
		SceneKit.Set(t, "updateSelf", true);
		t.MenuID = (int)state;
		t.bespokeSelector = selector;
		foreach (UIControlItem item in items)
		{
			Text label = item.GetComponentInChildren<Text>();
			if (label != null)
				label.gameObject.Add<TraverseTextSelChangeResponder>("menu", t, "control", item,
					"normalState", new UITextState { color = Color.white }, "selectedState", new UITextState { color = Color.yellow });
			Image highlight = item.GetComponentInChildren<Image>();
			highlight.gameObject.Add<TraverseImageSelChangeResponder>("ui", t, "img", highlight, "activeColor", Color.yellow);
		}
		return t;
	}

	static void Link(UIControlItem[] items)
	{
		for (int i = 0; i < items.Length; i++)
		{
			var adjacents = new List<UIItemAdjacents>();
			if (i > 0)
				adjacents.Add(new UIItemAdjacents { direction = Dir.up, item = items[i - 1] });
			if (i < items.Length - 1)
				adjacents.Add(new UIItemAdjacents { direction = Dir.down, item = items[i + 1] });
			SceneKit.Set(items[i], "adjacents", adjacents);
		}
	}

	// OptionsMenuController: the canvas options panel. Nothing in the code shows it (SetActive), so its panels
	// stay off-screen; it fills its toggles from GameMaster at Start. Its toggles are not named option_* (the
	// flow controller would apply them with its own value order).
	static void OptionsPanel(Transform parent)
	{
		GameObject canvas = SceneKit.Obj("OptionsPanel", parent);
		canvas.Add<Canvas>();
		RectTransform left = SceneKit.Obj("OptionsPanelLeft", canvas.transform).AddComponent<RectTransform>();
		RectTransform right = SceneKit.Obj("OptionsPanelRight", canvas.transform).AddComponent<RectTransform>();
		ToggleControl bgm = PanelToggle(left, "panel_bgm", "panel music volume", 7, Volume);
		ToggleControl sfx = PanelToggle(left, "panel_sfx", "panel effects volume", 7, Volume);
		ToggleControl resolution = PanelToggle(left, "panel_res", "panel resolution", 0);
		ToggleControl aa = PanelToggle(right, "panel_AA", "panel anti-aliasing", 0, "off", "low", "medium", "high");
		ToggleControl pp = PanelToggle(right, "panel_postprocessing", "panel post-processing", 0, "on", "off");
		ToggleControl full = PanelToggle(right, "panel_screenMode", "panel screen mode", 0, "fullscreen", "windowed");
		GameObject exit = SceneKit.Obj("panel_exit", right);
		exit.Add<Text>("text", "Apply");
		var back = exit.Add<UIControlItem>();
		var items = new UIControlItem[] { bgm, sfx, resolution, aa, pp, full, back };
		Link(items);
		canvas.Add<OptionsMenuController>("controls", items, "exit", back,
			"bgmVol", bgm, "sfxVol", sfx, "resCon", resolution, "aaLvl", aa, "postProc", pp, "fullScreen", full,
			"transforms", new[] { left, right });
	}

	static ToggleControl PanelToggle(RectTransform panel, string name, string valueName, int value, params string[] values)
	{
		GameObject go = SceneKit.Obj(name, panel);
		var shown = SceneKit.Obj(valueName, go.transform).Add<SuperTextMesh>();
		return Dirs(go.Add<ToggleControl>("valueText", shown, "values", values, "currentValue", value));
	}
}
