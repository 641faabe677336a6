using System.Collections.Generic;
using Fleece;
using FMODUnity;
using UnityEngine;
using UnityEngine.AI;

// Scene 3, the hangar: HangarFlowController walks the player (a HangarRunner) from mark to mark: the after-action
// review or opening speech (JumperTrigger → DialogueController), the BriefingComputer, ship and loadout selection,
// wingman selection and the run down the runway to the goal trigger, which starts the current mission.
public static class HangarScene
{
	// Where the runner stands for each HangarState up to runway (index = state).
	static readonly Vector3[] Marks =
	{
		new Vector3(0, 0, 5), new Vector3(0, 0, 10), new Vector3(10, 0, 10),
		new Vector3(20, 0, 10), new Vector3(20, 0, 20), new Vector3(20, 0, 60),
	};

	public static void Build()
	{
		GameMaster gm = GameMaster.Instance;
		int pilots = gm.Squadron.Length, ships = gm.Ships.Length;

		// The player: a runner on layer 17 (the layer JumperTrigger listens for) with a body to collide.
		GameObject player = SceneKit.Obj("player");
		player.layer = SceneKit.PlayerOne;
		player.Add<BoxCollider>().center = new Vector3(0, 1, 0);
		Animation playerAnim = SceneKit.Obj("player body", player.transform).Add<Animation>();
		HangarRunner runner = player.Add<HangarRunner>("agent", player.Add<NavMeshAgent>(), "fWalk", player.Add<StudioEventEmitter>(),
			"heelTurn", new string[0], "Anim", playerAnim, "aWalk", "walk", "aRun", "run", "aIdle", "idle", "speed", 5f,
			"eWalk", "event:/Hangar/Walk", "eRun", "event:/Hangar/Run");

		var marks = new RunnerMark[Marks.Length];
		for (int i = 0; i < Marks.Length; i++)
		{
			GameObject look = SceneKit.Obj("look target " + i, null, Marks[i] + new Vector3(0, 1.6f, 3));
			marks[i] = SceneKit.Obj("mark " + (HangarState)i, null, Marks[i]).Add<RunnerMark>("headLookTarget", look.transform);
		}

		// Triggers on the way: the door into the main room, the after-action review spot, the runway's goal.
		Trigger("autoDoor_toMainRoom", new Vector3(0, 0, 3)).Add<AutoDoor>();
		JumperTrigger afterAction = Trigger("after action review", Marks[1]).Add<JumperTrigger>("jumper", new Jumper());
		Trigger("goalTrigger", Marks[5]);

		BriefingComputer computer = Computer(gm, out Transform compRoot);
		DialogueController dialogue = Dialogue();

		// Ship selection: a rail of ship controls, one per ship (Data = ship index), that slides to the selection.
		GameObject shipSel = SceneKit.Obj("ship selection", null, new Vector3(20, 0, 14));
		Transform shipArrowL = Arrow("ship arrow left", shipSel.transform), shipArrowR = Arrow("ship arrow right", shipSel.transform);
		ShipSelectionRailController shipTraverser = shipSel.Add<ShipSelectionRailController>("arrowL", shipArrowL, "arrowR", shipArrowR,
			"updateSelf", true, "MenuID", 0);
		GameObject rail = SceneKit.Obj("ship rail", shipSel.transform);
		rail.Add<ShipSelRailResponder>("ui", shipTraverser);
		rail.Add<ShipSelClampResponder>("ui", shipTraverser);
		shipTraverser.Controls = Row(rail.transform, "ship", ships, -20f, (go, i) =>
		{
			GameObject model = SceneKit.Obj("ship model " + i, go.transform);
			model.Add<ShipDisplay>();
			model.Add<ShipClampTraverseResponder>("ui", shipTraverser);
		});

		// Loadout selection: one toggle whose values are the current ship's loadouts; weapon names and ammo below.
		GameObject loadoutSel = SceneKit.Obj("loadout selection", shipSel.transform, new Vector3(0, -1, 0));
		ToggleControl toggle = SceneKit.Obj("loadout toggle", loadoutSel.transform).Add<ToggleControl>("values", new string[0],
			"increaseDir", Dir.right, "decreaseDir", Dir.left);
		var weaponNames = new SuperTextMesh[4];
		var weaponCounts = new SuperTextMesh[4];
		for (int i = 0; i < weaponNames.Length; i++)
		{
			weaponNames[i] = SceneKit.Stm(loadoutSel.transform, "weapon " + (i + 1), 0.02f);
			weaponCounts[i] = SceneKit.Stm(loadoutSel.transform, "ammo " + (i + 1), 0.02f);
		}
		LoadoutSelController loadoutTraverser = loadoutSel.Add<LoadoutSelController>("arrowL", Arrow("loadout arrow left", loadoutSel.transform),
			"arrowR", Arrow("loadout arrow right", loadoutSel.transform), "unavailable", SceneKit.Obj("loadout unavailable", loadoutSel.transform).transform,
			"weaponNames", weaponNames, "weaponCounts", weaponCounts, "tc", toggle, "shipSelRail", shipTraverser,
			"controls", new UIControlItem[] { toggle }, "updateSelf", true, "MenuID", 1);

		// Craft info: texts HangarFlowController fills from the ship data, and the stat bars.
		GameObject craftInfo = SceneKit.Obj("craft info", shipSel.transform, new Vector3(0, 3, 0));
		var flow = new object[]
		{
			"craftName", SceneKit.Stm(craftInfo.transform, "craft name", 0.02f), "craftType", SceneKit.Stm(craftInfo.transform, "craft type", 0.02f),
			"craftDesc", SceneKit.Stm(craftInfo.transform, "craft description", 0.02f), "craftNick", SceneKit.Stm(craftInfo.transform, "craft nickname", 0.02f),
			"statArmor", StatBar("armor", craftInfo.transform), "statManeuver", StatBar("maneuver", craftInfo.transform),
			"statHull", StatBar("hull", craftInfo.transform), "statStealth", StatBar("stealth", craftInfo.transform),
			"statSpeed", StatBar("speed", craftInfo.transform),
		};

		// Wingmen: one per pilot (Data = squadron index), each a runner that heads for the runway once picked.
		GameObject wingmenRoot = SceneKit.Obj("wingmen", null, new Vector3(14, 0, 26));
		UITraverser wingmenTraverser = wingmenRoot.Add<UITraverser>("updateSelf", true, "MenuID", 2);
		var roots = new GameObject[pilots];
		wingmenTraverser.Controls = Row(wingmenRoot.transform, "wingman", pilots, 3f, (go, i) =>
		{
			roots[i] = go;
			GameObject body = SceneKit.Obj("wingman body " + i, go.transform);
			body.Add<Animation>();
			RunnerMark runMark = SceneKit.Obj("wingman run mark " + i, null, new Vector3(16 + 2 * i, 0, 58)).Add<RunnerMark>();
			var wingmanRunner = go.Add<HangarRunner>("fWalk", go.Add<StudioEventEmitter>(), "heelTurn", new string[0], "mark", runMark,
				"headTarget", player.transform, "speed", 8.95f, "eRun", "event:/Hangar/Run");
			go.Add<WingmanTraverseResponder>("ui", wingmenTraverser, "runner", wingmanRunner, "aIdle", "idle",
				"aPicked", "picked", "aSalute", "salute", "aRun", "run");
			// The same pilot stands on deck elsewhere too, shown only while alive.
			SceneKit.Obj("deck crew " + i, null, new Vector3(-10, 0, 5 + 2 * i)).Add<DeckNPCDisplay>("wingmanToCheckFor", i);
		});

		GameObject wingmanInfo = SceneKit.Obj("wingman info", wingmenRoot.transform, new Vector3(0, 3, 0));
		Transform icon = SceneKit.Obj("wingman icon", wingmanInfo.transform).transform;
		flow = Join(flow, new object[]
		{
			"wingmanCallsign", SceneKit.Stm(wingmanInfo.transform, "wingman callsign", 0.02f), "wingmanName", SceneKit.Stm(wingmanInfo.transform, "wingman name", 0.02f),
			"wingmanAge", SceneKit.Stm(wingmanInfo.transform, "wingman age", 0.02f), "wingManKIA", SceneKit.Stm(wingmanInfo.transform, "wingman status", 0.02f),
			"wingmanBio", SceneKit.Stm(wingmanInfo.transform, "wingman bio", 0.02f), "wingmanAceStatus", SceneKit.Stm(wingmanInfo.transform, "wingman ace status", 0.02f),
			"statXP", StatBar("xp", wingmanInfo.transform), "mrAceStatus", SceneKit.Obj("ace badge", wingmanInfo.transform).Add<MeshRenderer>(),
			"mfWingmanCallsign", SceneKit.Obj("callsign plate", wingmanInfo.transform).Add<MeshFilter>(),
			"mfWingmanIcon", icon.gameObject.Add<MeshFilter>(),
			"wingmanSelFill", SceneKit.Obj("wingman selection fill", wingmanInfo.transform).transform, "wingmanIcon", icon,
			"wingmanRoots", roots, "craftInfoRoot", craftInfo, "wingmanInfoRoot", wingmanInfo,
			"exit", marks[5].transform, "playerAnim", playerAnim, "wingmanAnim", roots.Length > 0 ? roots[0].GetComponentInChildren<Animation>() : null,
			"runner", runner, "playerPositions", marks, "spotlightRoot", SceneKit.Obj("spotlight", null, new Vector3(20, 8, 22)).transform,
			"compRoot", compRoot, "shipTraverser", shipTraverser, "wingmenTraverser", wingmenTraverser, "loadoutTraverser", loadoutTraverser,
			"siren", SceneKit.Emitter(null, "sortie siren", "event:/Hangar/Siren"), "afterActionJT", afterAction,
		});
		SceneKit.Obj("hangar flow").Add<HangarFlowController>(flow);

		// The hall: lights, screens and water whose look follows the ambience (normal, emergency).
		var lights = new[] { SceneKit.Obj("hangar light 1", null, new Vector3(0, 10, 10)).Add<Light>(),
			SceneKit.Obj("hangar light 2", null, new Vector3(20, 10, 30)).Add<Light>() };
		SceneKit.Obj("hangar").Add<HangarController>("compRoot", compRoot,
			"fComputerSummon", compRoot.gameObject.Add<StudioEventEmitter>("Event", "event:/Hangar/ComputerSummon"),
			"fSortieSiren", SceneKit.Emitter(null, "runway siren", "event:/Hangar/SortieSiren"),
			"screens", new Material(), "water", new Material(), "lightsToAlter", lights,
			"ambience", new[] { SceneKit.Asset<HangarAmbience>("Data/HangarAmbience/Normal"), SceneKit.Asset<HangarAmbience>("Data/HangarAmbience/Emergency") });
	}

	// The briefing computer: a screen of typewriter texts, folded away until the flow summons it.
	static BriefingComputer Computer(GameMaster gm, out Transform compRoot)
	{
		GameObject root = SceneKit.Obj("briefing computer", null, Marks[2] + new Vector3(0, 1, 2));
		compRoot = root.transform;
		Transform screen = root.transform;
		Transform logoRoot = SceneKit.Obj("briefing logo", screen).transform;
		GameObject boot = SceneKit.Obj("briefing boot", screen);
		boot.Add<SuperTextMesh>("_text", "TACTICAL BRIEFING TERMINAL\nMEMORY CHECK ... OK\nSECURE LINK ... OK", "readDelay", 0.02f);
		GameObject prompt = SceneKit.Obj("briefing prompt", screen);
		prompt.Add<SuperTextMesh>("readDelay", 0.03f);
		return root.Add<BriefingComputer>("story", gm.GameStory, "jumper", new Jumper(), "briefing", new Briefing(),
			"tInitialize", SceneKit.Stm(screen, "briefing status", 0.02f), "tOperationHeader", SceneKit.Stm(screen, "briefing header", 0.02f),
			"tTitle", SceneKit.Stm(screen, "briefing title", 0.02f), "tBooting", boot.GetComponent<SuperTextMesh>(),
			"tSlogan", SceneKit.Stm(screen, "briefing slogan", 0.02f), "tContent", SceneKit.Stm(screen, "briefing page", 0.02f),
			"tPressSomething", prompt.GetComponent<SuperTextMesh>(), "logoRect", SceneKit.Obj("briefing logo mark", logoRoot).transform,
			"logoRoot", logoRoot, "fRead", SceneKit.Emitter(screen, "briefing sound", ""), "eRead", "event:/Hangar/BriefingRead",
			"eNextPage", "event:/Hangar/BriefingPage", "proceedIcon", SceneKit.Obj("briefing proceed icon", screen).Add<MeshRenderer>());
	}

	// The radio dialogue box: speaker, line, two choice lines with their Y/N buttons, the ready indicators.
	static DialogueController Dialogue()
	{
		GameObject box = SceneKit.Obj("dialogue");
		return box.Add<DialogueController>("jumper", new Jumper(), "speaker", SceneKit.Stm(box.transform, "speaker", 0.02f), "line", SceneKit.Stm(box.transform, "line", 0.02f),
			"choiceLines", new[] { SceneKit.Stm(box.transform, "choice Y", 0.02f), SceneKit.Stm(box.transform, "choice N", 0.02f) },
			"buttonY", SceneKit.Label(box.transform, "button Y", "[Y] assent"), "buttonN", SceneKit.Label(box.transform, "button N", "[N] dissent"),
			"readyToProceedIndic", SceneKit.Label(box.transform, "ready to proceed", "[Z] next"),
			"readyToMakeChoiceIndic", SceneKit.Label(box.transform, "ready to choose", "choose: Y or N"),
			"receivePlotChatter", true, "icon", SceneKit.Obj("speaker portrait", box.transform).Add<SpriteRenderer>(),
			"eRead", "event:/UI/DialogueRead", "eReceived", "event:/UI/DialogueReceived", "eShowOptions", "event:/UI/ShowOptions",
			"ePickOption", "event:/UI/PickOption", "fAudio", SceneKit.Emitter(box.transform, "dialogue sound", ""),
			"fRead", SceneKit.Emitter(box.transform, "dialogue read sound", ""),
			"fUrgent", SceneKit.Emitter(box.transform, "dialogue urgent sound", "event:/UI/Urgent"));
	}

	// count controls in a row, spacing apart, each linked left/right to its neighbours; extra fills each one.
	static UIControlItem[] Row(Transform parent, string name, int count, float spacing, System.Action<GameObject, int> extra)
	{
		var items = new UIControlItem[count];
		var adjacents = new List<UIItemAdjacents>[count];
		for (int i = 0; i < count; i++)
		{
			GameObject go = SceneKit.Obj(name + " " + i, parent, new Vector3(spacing * i, 0, 0));
			adjacents[i] = new List<UIItemAdjacents>();
			items[i] = go.Add<UIControlItem>("data", i, "adjacents", adjacents[i]);
			extra(go, i);
		}
		for (int i = 0; i < count; i++)
		{
			if (i > 0) adjacents[i].Add(new UIItemAdjacents { direction = Dir.left, item = items[i - 1] });
			if (i < count - 1) adjacents[i].Add(new UIItemAdjacents { direction = Dir.right, item = items[i + 1] });
		}
		return items;
	}

	static GameObject Trigger(string name, Vector3 at)
	{
		GameObject go = SceneKit.Obj(name, null, at);
		BoxCollider box = go.Add<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0, 1, 0);
		box.size = new Vector3(4, 4, 4);
		return go;
	}

	static Transform Arrow(string name, Transform parent)
	{
		return SceneKit.Label(parent, name, name.EndsWith("left") ? "<" : ">").transform;
	}

	// A stat bar of ten segments; the screen shows it as a text line (see BarText).
	static SegmentedBar StatBar(string name, Transform parent)
	{
		SegmentedBar bar = SceneKit.Bar(parent, "stat " + name);
		bar.gameObject.AddComponent<TextMesh>();
		bar.gameObject.Add<BarText>("label", name);
		return bar;
	}

	static object[] Join(object[] a, object[] b)
	{
		var all = new object[a.Length + b.Length];
		a.CopyTo(all, 0);
		b.CopyTo(all, a.Length);
		return all;
	}

	// Host-side: what the eye reads off a segmented bar, written as a text line, e.g. "armor ######----".
	public class BarText : MonoBehaviour
	{
		public string label;

		void LateUpdate()
		{
			int n = transform.childCount, lit = Mathf.Clamp(GetComponent<SegmentedBar>().Value, 0, n);
			GetComponent<TextMesh>().text = label + " " + new string('#', lit) + new string('-', n - lit);
		}
	}
}
