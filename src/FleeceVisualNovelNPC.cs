/*
 * Lets a scene character start its own dialogue through the visual novel singleton.
 */
using UnityEngine;

public class FleeceVisualNovelNPC : MonoBehaviour {
	public Fleece.Jumper myJumper;

	public void Talk() {
		FleeceVisualNovelExample.Instance.Begin(myJumper.passage);
	}
}
