/*
 * Calls Continue on a SuperTextMesh once for each press of the configured key.
 */
using UnityEngine;

public class STMContinue : MonoBehaviour {
	public KeyCode key = KeyCode.Space;
	public SuperTextMesh stm;
	void Update() {
		if (Input.GetKeyDown(key)) {
			stm.Continue();
		}
	}
}
