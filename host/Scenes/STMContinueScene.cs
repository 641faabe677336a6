using UnityEngine;

// The STMContinue sample: a Super Text Mesh reads until each pause tag; the space key continues it.
public static class STMContinueScene
{
	public static void Build()
	{
		var go = SceneKit.Obj("text");
		SuperTextMesh stm = go.Add<SuperTextMesh>("_autoRead", true);
		stm.text = "The text stops here.<pause> Space continues it.<pause> The end.";
		go.Add<STMContinue>("stm", stm);
	}
}
