using UnityEngine;

// The STMAppendExample sample: each space appends the example's text to a Super Text Mesh that types it out.
public static class STMAppendScene
{
	public static void Build()
	{
		var go = SceneKit.Obj("text");
		SuperTextMesh stm = go.Add<SuperTextMesh>("_autoRead", true);
		go.Add<STMAppendExample>("text", stm);
	}
}
