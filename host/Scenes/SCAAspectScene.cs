using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// The SCAAspectSample: the arrows change the wanted aspect ratio, AspectUtility fits the camera's rect to it
// and the anchored object follows. The sample shows nothing itself, so a text prints the camera's rect.
public static class SCAAspectScene
{
	public static void Build()
	{
		var camGo = SceneKit.Obj("camera");
		Camera cam = camGo.Add<Camera>();
		var aspect = SceneKit.Obj("aspect").Add<AspectUtility>("cam", cam);
		SceneKit.Obj("sample").Add<SCAAspectSample>("aspect", aspect);
		SceneKit.Obj("anchored").Add<SuperCameraAnchor>("cam", cam, "horizontalPosition", 0f, "distance", 10f);
		SceneKit.Obj("camera rect").Add<Text>();
		camGo.Add<RectText>();
	}

	// Host-side: writes the camera's rect into the "camera rect" text after the sample's Update.
	public class RectText : MonoBehaviour
	{
		void LateUpdate()
		{
			Rect r = GetComponent<Camera>().rect;
			GameObject.Find("camera rect").GetComponent<Text>().text = string.Format(CultureInfo.InvariantCulture,
				"x {0:0.00}, y {1:0.00}, width {2:0.00}, height {3:0.00}", r.x, r.y, r.width, r.height);
		}
	}
}
