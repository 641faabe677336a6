using Fleece;
using UnityEngine;

// FleeceTextLogSample: one TextMesh log that Space begins and continues.
public static class FleeceTextLogScene
{
	public static void Build()
	{
		FleeceSample.Use("Data/Samples/FleeceTextLog");
		SceneKit.Obj("help").Add<TextMesh>("text", "[Space] begin / continue the log");
		GameObject log = SceneKit.Obj("log");
		log.Add<FleeceTextLogSample>("startJumper", new Jumper { id = 1 }, "textMesh", log.Add<TextMesh>());
	}
}
