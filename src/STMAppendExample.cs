/*
 * Appends a fixed string to a SuperTextMesh once per Space key press.
 */
using UnityEngine;

public class STMAppendExample : MonoBehaviour {
	public SuperTextMesh text;
	public string appendThis = "Hello!";

	void Update() {
		if (Input.GetKeyDown(KeyCode.Space)) {
			text.Append(appendThis);
		}
	}
}
