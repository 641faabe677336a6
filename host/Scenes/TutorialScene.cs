using UnityEngine;

// Scene 8 (GameMaster's tutorialSceneIndex): the training mission. Mission 0's scene (MissionScene) plus the
// TutorialController with its lesson panel and the five tutorials of src/Data/Tutorial, the waypoint of objective 2
// and the practice drones of objective 3.
public static class TutorialScene
{
	public static void Build()
	{
		MissionScene.Build(GameMaster.Instance.GetMission(0), 0);
		// TEMP radio until the mission scene has one.
		GameObject box = SceneKit.Obj("radio");
		box.Add<DialogueController>("speaker", SceneKit.Obj("radio speaker", box.transform).Add<SuperTextMesh>(),
			"line", SceneKit.Obj("radio line", box.transform).Add<SuperTextMesh>(), "choiceLines", new SuperTextMesh[0],
			"readyToMakeChoiceIndic", SceneKit.Obj("choice", box.transform), "autoProceed", true, "receivePlotChatter", true);

		SceneKit.Obj("probe").Add<W8Probe>();
		// Objective 2: the waypoint, behind the player once the ship meets the edge (it holds the ship at z 24000).
		// Objective 3: the practice drones further back, met as the combat lessons end.
		Call("Trigger", "waypoint", new Vector3(0, -400, 20000), new Vector3(5000, 2000, 400), "GoalWaypoint");
		Call("TargetsFrom", 3, new[] { (Destructible)Call("Turret", "DRONE 1", new Vector3(0, -450, -2000), false),
			(Destructible)Call("Turret", "DRONE 2", new Vector3(0, -450, -3500), false), (Destructible)Call("Turret", "DRONE 3", new Vector3(0, -450, -5000), false) });

		GameObject panel = SceneKit.Obj("TutorialController");
		GameObject root = SceneKit.Obj("lesson panel", panel.transform);
		SuperTextMesh ready = SceneKit.Obj("lesson ready", root.transform).Add<SuperTextMesh>("_text", "Your turn: use it to go on.");
		panel.Add<TutorialController>("titleText", SceneKit.Obj("lesson title", root.transform).Add<SuperTextMesh>(),
			"descText", SceneKit.Obj("lesson", root.transform).Add<SuperTextMesh>(), "readyText", ready, "tutRoot", root,
			"story", GameMaster.Instance.GameStory, "tutorialCamera", Tutorial("Camera"), "tutorialVirtuoso", Tutorial("Virtuoso"),
			"tutorialSimplified", Tutorial("Simplified"), "tutorialNav", Tutorial("Nav"), "tutorialCombat", Tutorial("Combat"));
	}

	static object Call(string m, params object[] a) => typeof(MissionScene).GetMethod(m, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, a);

	static Tutorial Tutorial(string name)
	{
		return EngineLoop.LoadAsset<Tutorial>("Data/Tutorial/" + name);
	}
}
public class W8Probe : MonoBehaviour
{
	float next;
	void Update()
	{
		if (Time.unscaledTime < next) return;
		next = Time.unscaledTime + 0.25f;
		var p = FindObjectOfType<PlayerFlyer>();
		if (p) Debug.Log("PROBE pos " + p.transform.position + " fwd " + p.transform.forward + " ts " + Time.timeScale);
	}
}
