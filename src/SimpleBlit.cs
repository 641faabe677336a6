using UnityEngine;

[ExecuteInEditMode]
public class SimpleBlit : MonoBehaviour {
	public Material TransitionMaterial;

	/// <summary>
	/// With no material the frame is copied to dst as it is.
	/// </summary>
	void OnRenderImage(RenderTexture src, RenderTexture dst){
		if (TransitionMaterial != null) {
			Graphics.Blit (src, dst, TransitionMaterial);
		} else {
			Graphics.Blit (src, dst);
		}
	}
}
