using UnityEngine;

// The crawl scene (GameMaster's crawlSceneIndex): prologue, epilogue and credits crawls, as CrawlController plays them.
public static class CrawlScene
{
	const string Prologue =
		"Year 2089. The old coastlines lie under the sea, and the war is fought above and below it.\n"
		+ "The Tidewall Compact holds the last free ports with one carrier and a squadron of new pilots.\n"
		+ "You are one of them. Your first sortie launches at dawn.";

	const string Epilogue =
		"The enemy fleet is broken and the free ports are open again.\n"
		+ "For the first time in years the sea is quiet.\n"
		+ "Not every pilot came home. Those who did still fly the dawn patrol, watching the water.";

	const string Disclaimer =
		"This is a work of fiction. Any resemblance to real people, places or events is coincidental.";

	static readonly string[] Credits =
	{
		"CREDITS", "Design and direction - the crawl team", "Programming - the engine crew",
		"Art and animation - the hangar studio", "Music and sound - the radio room",
		"Writing - the briefing office", "Testing - every pilot who flew it", "Thank you for playing",
	};

	public static void Build()
	{
		GameObject pro = Text("prologue", Prologue);
		GameObject epi = Text("epilogue", Epilogue);
		GameObject disclaimer = Text("disclaimer", Disclaimer);

		// The log waits below the view; its AutoMove (ticked by the boot's AutoMoveManager) scrolls it up once enabled.
		GameObject log = SceneKit.Obj("credits log", null, new Vector3(0f, -24f, 0f));
		AutoMove scroll = log.Add<AutoMove>("initVel", new Vector3(0f, 4f, 0f), "lifeTime", 0f, "explodeOnDeath", false);
		scroll.enabled = false;
		log.Add<CameraView>();
		for (int i = 0; i < Credits.Length; i++)
		{
			GameObject line = SceneKit.Obj("credits", log.transform, new Vector3(0f, -12f * i, 0f));
			line.AddComponent<TextMesh>().text = Credits[i];
			line.SetActive(false);
		}

		GameObject proceed = SceneKit.Obj("proceed indicator");
		proceed.AddComponent<TextMesh>().text = "Press Accept to proceed";
		proceed.SetActive(false);

		SceneKit.Obj("crawl").Add<CrawlController>("crawlPro", pro.GetComponent<SuperTextMesh>(),
			"crawlEpi", epi.GetComponent<SuperTextMesh>(), "crawlDisclaimer", disclaimer.GetComponent<SuperTextMesh>(),
			"creditsLog", scroll, "proceedIndic", proceed);
		// The credits music plays wherever the credits roll: after the epilogue and from the menu's Credits.
		if (GameMaster.Instance != null && GameMaster.Instance.RequestCrawlType() != Crawl.prologue)
			SceneKit.Obj("credits music").Add<CreditsController>();
	}

	static GameObject Text(string name, string text)
	{
		GameObject go = SceneKit.Obj(name);
		go.Add<SuperTextMesh>("_text", text, "readDelay", 0.04f);
		go.SetActive(false);
		return go;
	}

	// Plays the camera's part for the credits: only lines inside its view (world y -5..5) are drawn.
	public class CameraView : MonoBehaviour
	{
		void Update()
		{
			foreach (Transform line in transform)
				line.gameObject.SetActive(line.position.y > -5f && line.position.y < 5f);
		}
	}
}
