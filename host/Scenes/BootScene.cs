using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Scene 0: GameMaster with its data and the objects kept across scenes (pause menu, failure panel,
// projectile ticker, screen transition, FMOD controller). GameMaster.Awake loads the save and scene 1.
public static class BootScene
{
	// Scene indices (README, The start and the brand): 3 + m is mission m for m >= 1; the crawl and the tutorial follow the missions.
	public const int Hangar = 3, Crawl = 7, Tutorial = 8;
	public static readonly string[] Missions = { "Mission0", "Mission1", "Mission2", "Mission3" };

	public static void Build()
	{
		GameObject root = SceneKit.Obj("GameMaster");
		root.Add<FMODController>();
		root.Add<AutoMoveManager>();
		var bgm = root.Add<AudioSource>();
		var objectiveSound = SceneKit.Obj("ObjectiveSound", root.transform).Add<AudioSource>();

		GameObject fade = SceneKit.Obj("ScreenTransition", root.transform);
		fade.Add<SimpleBlit>("TransitionMaterial", SceneKit.Asset<Material>("Data/Art/Materials/Transition"));
		var transition = fade.Add<ScreenTransition>("battleTrans", SceneKit.Asset<Material>("Data/Art/Materials/BattleTransition"));

		root.Add<GameMaster>(
			"story", SceneKit.Asset<Fleece.Story>("Data/Story"),
			"missions", Missions.Select(m => SceneKit.Asset<Mission>("Data/Missions/" + m)).ToArray(),
			"transitioner", transition,
			"squadron", Enumerable.Range(0, 6).Select(i => SceneKit.Asset<Pilot>("Data/Pilots/Wingman" + i)).ToArray(),
			"enemyAces", Enumerable.Range(0, 2).Select(i => SceneKit.Asset<Pilot>("Data/Pilots/Ace" + i)).ToArray(),
			"ships", Enumerable.Range(0, 3).Select(i => SceneKit.Asset<ShipStats>("Data/Ships/Ship" + i)).ToArray(),
			"paintjobs", new[] { "Crimson", "Sand", "Night" }.Select(p => SceneKit.Asset<Material>("Data/Art/Paintjobs/" + p)).ToArray(),
			"crawlSceneIndex", Crawl,
			"tutorialSceneIndex", Tutorial,
			"asBGM", bgm,
			"asObjectiveUpdate", objectiveSound,
			"bgmSongs", new BGMSong[0],
			"songMainTheme", "event:/Music/MainTheme",
			"songs", new[] { "event:/Music/MainTheme", "event:/Music/Combat", "event:/Music/Credits" },
			"songsBriefings", new[] { "event:/Music/BriefingCalm", "event:/Music/BriefingTense", "event:/Music/BriefingEmergency" },
			"eSucceed", "event:/Music/Succeed",
			"eFail", "event:/Music/Fail",
			"eFinalSuceed", "event:/Music/FinalSucceed",
			"screenshotName", "screenshot");

		BuildPause(root.transform);
		BuildFailurePanel(root.transform);
	}

	// The pause menu: Continue, Retry, Hangar, Main Menu (UIControlItem.Data 0..3), shown while paused.
	static void BuildPause(Transform parent)
	{
		GameObject go = SceneKit.Obj("Pause", parent);
		GameObject canvas = SceneKit.Obj("PauseCanvas", go.transform);
		Transform innerRoot = SceneKit.Obj("PauseInner", canvas.transform).transform;
		Transform rotRoot = SceneKit.Obj("PauseRot", innerRoot).transform;
		Transform rotFrame = SceneKit.Obj("PauseFrame", rotRoot).transform;
		Transform fillRoot = SceneKit.Obj("PauseFillRoot", rotRoot).transform;
		Transform fill = SceneKit.Obj("PauseFill", fillRoot).transform;
		// A UI Text makes its object's Transform a RectTransform: take the transform after adding it.
		Transform label = SceneKit.Obj("PauseLabel", rotRoot).Add<Text>("text", "PAUSED").transform;
		UIControlItem[] items = Menu(rotRoot, null, "Pause", "CONTINUE", "RETRY", "HANGAR", "MAIN MENU");
		var traverser = SceneKit.Obj("PauseTraverser", go.transform).Add<UITraverser>("controls", items, "updateSelf", true);
		go.Add<PauseController>(
			"masterCanvas", canvas.Add<Canvas>(), "canvas", canvas, "dummy", traverser,
			"retryButton", (ButtonControl)items[1], "resume", items[0], "retry", items[1], "exit", items[3],
			"anim", rotFrame.gameObject.Add<SpriteAnimator>(), "frame", rotFrame.gameObject.Add<MeshFilter>(),
			"normalFrame", SceneKit.Asset<Mesh>("Data/Art/Meshes/PauseFrame"), "bbFrame", SceneKit.Asset<Mesh>("Data/Art/Meshes/PauseFrameHangar"),
			"rotRoot", rotRoot, "rotFrame", rotFrame, "label", label, "fill", fill, "fillRoot", fillRoot, "innerRoot", innerRoot);
		canvas.SetActive(false);
	}

	// The failure panel of PostMissionDecider: reason, then Retry, Next, Hangar, Main Menu (Data = PostLevelDecisionType).
	static void BuildFailurePanel(Transform parent)
	{
		GameObject go = SceneKit.Obj("PostMission", parent);
		GameObject failureRoot = SceneKit.Obj("FailurePanel", go.transform);
		Transform failLabel = SceneKit.Obj("FailLabel", failureRoot.transform).Add<Text>("text", "MISSION FAILED").transform;
		Transform failStatus = SceneKit.Obj("FailStatus", failureRoot.transform).transform;
		Transform failPointer = SceneKit.Obj("FailPointer", failureRoot.transform).transform;
		var reason = SceneKit.Obj("FailureReason", failStatus).Add<SuperTextMesh>();
		UIControlItem[] items = Menu(SceneKit.Obj("FailOptions", go.transform).transform, failPointer, "Fail", "RETRY", "NEXT", "HANGAR", "MAIN MENU");
		int[] decisions = { (int)PostLevelDecisionType.retry, (int)PostLevelDecisionType.next, (int)PostLevelDecisionType.hangar, (int)PostLevelDecisionType.menu };
		for (int i = 0; i < items.Length; i++)
			SceneKit.Set(items[i], "data", decisions[i]);
		var traverser = SceneKit.Obj("FailTraverser", go.transform).Add<UITraverser>("controls", items, "updateSelf", true);
		go.Add<PostMissionDecider>("failureRoot", failureRoot, "failLabel", failLabel, "failStatus", failStatus,
			"failPointer", failPointer, "traverser", traverser, "failureReason", reason);
		failureRoot.SetActive(false);
	}

	// A vertical list of buttons (Data 0..n-1, up/down neighbours). Each shows its label as a UI Text under
	// labels (or under itself) and has an empty SuperTextMesh child that PostMissionDecider replays.
	static UIControlItem[] Menu(Transform parent, Transform labels, string prefix, params string[] names)
	{
		int n = names.Length;
		var items = new UIControlItem[n];
		var adjacents = new List<UIItemAdjacents>[n];
		for (int i = 0; i < n; i++)
		{
			GameObject b = SceneKit.Obj(prefix + "Button" + i, parent, new Vector3(0, -40 * i, 0));
			var text = SceneKit.Obj(prefix + " " + names[i].ToLower(), labels ?? b.transform).Add<Text>("text", names[i]);
			SceneKit.Obj(prefix + "Glyphs" + i, b.transform).Add<SuperTextMesh>();
			adjacents[i] = new List<UIItemAdjacents>();
			items[i] = b.Add<ButtonControl>("data", i, "adjacents", adjacents[i], "mainText", text);
		}
		for (int i = 0; i < n; i++)
		{
			adjacents[i].Add(new UIItemAdjacents { direction = Dir.up, item = items[(i + n - 1) % n] });
			adjacents[i].Add(new UIItemAdjacents { direction = Dir.down, item = items[(i + 1) % n] });
		}
		return items;
	}
}
