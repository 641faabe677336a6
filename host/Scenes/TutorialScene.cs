using UnityEngine;

// Scene 8 (GameMaster's tutorialSceneIndex): the training mission. Mission 0's scene (MissionScene) plus the
// TutorialController with its lesson panel and the five tutorials of src/Data/Tutorial, the waypoint of objective 2
// and the practice drones of objective 3.
public static class TutorialScene
{
	public static void Build()
	{
		MissionScene.Build(GameMaster.Instance.GetMission(0), 0);
		// Objective 2: the waypoint, on the far edge (the tutorial holds the ship inside z 24000), 3000 to the right.
		// Objective 3: three practice drones in a row past the edge ahead of it; their lock zones are off: they never fire.
		MissionScene.Trigger("waypoint", new Vector3(3000, -300, 23500), new Vector3(1000, 1000, 2000), "GoalWaypoint");
		var drones = new Destructible[3];
		for (int i = 0; i < drones.Length; i++)
		{
			drones[i] = MissionScene.Turret("DRONE " + (i + 1), new Vector3(3000, -300, 25000 + 400 * i), false);
			drones[i].GetComponentInChildren<SphereCollider>().enabled = false;
		}
		MissionScene.TargetsFrom(3, drones);

		GameObject panel = SceneKit.Obj("TutorialController");
		GameObject root = SceneKit.Obj("lesson panel", panel.transform);
		SuperTextMesh ready = SceneKit.Obj("lesson ready", root.transform).Add<SuperTextMesh>("_text", "Your turn: use it to go on.");
		panel.Add<TutorialController>("titleText", SceneKit.Obj("lesson title", root.transform).Add<SuperTextMesh>(),
			"descText", SceneKit.Obj("lesson", root.transform).Add<SuperTextMesh>(), "readyText", ready, "tutRoot", root,
			"story", GameMaster.Instance.GameStory, "tutorialCamera", Tutorial("Camera"), "tutorialVirtuoso", Tutorial("Virtuoso"),
			"tutorialSimplified", Tutorial("Simplified"), "tutorialNav", Tutorial("Nav"), "tutorialCombat", Tutorial("Combat"));
	}

	static Tutorial Tutorial(string name)
	{
		return EngineLoop.LoadAsset<Tutorial>("Data/Tutorial/" + name);
	}
}
