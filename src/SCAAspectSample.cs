using UnityEngine;

public class SCAAspectSample : MonoBehaviour {
	public AspectUtility aspect;

	[Range(0.5f, 2f)]
	public float aspectRatio = 16f/9f;
	public float aspectChangeSpeed = 0.5f;

	void Update() {
		if (Input.GetKey(KeyCode.LeftArrow)) {
			// Scaled by deltaTime: at speed 0.5, holding the key for one second changes the ratio
			// by 0.5.
			aspectRatio -= Time.deltaTime * aspectChangeSpeed;
		}
		if (Input.GetKey(KeyCode.RightArrow)) {
			aspectRatio += Time.deltaTime * aspectChangeSpeed;
		}
		// Normally, this Clamp is automatic just by putting our Range attribute above in the headers.
		// However, this is an example project, so we may want to exceed our limits temporarily at times.
		aspectRatio = Mathf.Clamp(aspectRatio, 0.5f, 2f);
		// Runs every frame so holding an arrow key resizes the viewport and refreshes anchors
		// live.
		SetNewAspectRatio();
	}

	// Since our aspect ratio never changes at runtime, there's no point in calling this during update().
	// This is just here to illustrate when we call SetCamera, which is what changes the aspect ratio.
	void SetNewAspectRatio() {
		aspect._wantedAspectRatio = aspectRatio;
		aspect.SetCamera();

		// Normally you would call this in a Start() method rather than live,
		// but because we're changing the aspect ratio live, we need to refresh anchors as well.
		SuperCameraAnchor.RefreshAll();
	}
}
