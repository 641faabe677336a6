using UnityEngine;

public class AspectUtility : MonoBehaviour {
	public Camera cam;					// Our main camera that we want changing.
	public Camera backgroundCam;		// An error camera that Unity creates which we'll just use as the background.
	public float _wantedAspectRatio = 16f/9f;

	public void SetCamera() {
		// Determine the screen ratio.
		float windowAspect = (float)Screen.width / (float)Screen.height;

		// Flatten Aspect Ratios to prevent slight float errors.
		if ((int)(windowAspect*100) / 100f == (int)(_wantedAspectRatio*100) / 100f) {
			cam.rect = new Rect(0, 0, 1, 1);
			return;
		}
		if (windowAspect > _wantedAspectRatio) {
			// Scale width.
			float widthScale = 1 - (_wantedAspectRatio / windowAspect);

			cam.rect = new Rect((widthScale / 2), 0, 1 - widthScale, 1);
		}
		else {
			// Scale height.
			float heightScale = 1 - (windowAspect / _wantedAspectRatio);

			cam.rect = new Rect(0, (heightScale / 2), 1, 1 - heightScale);
		}
	}
}
