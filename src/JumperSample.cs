using UnityEngine;
using Fleece;

/// <summary>
/// Attach to a TextMesh to have its display text match a Jumper's Passage.
/// </summary>
[ExecuteInEditMode]
public class JumperSample : MonoBehaviour, IJumperValidateable {
	public Jumper jumper;
	public TextMesh displayText;

	void OnEnable() {

	}
	void OnDisable() {

	}

	// Unity calls this when an object's values are changed in the Editor
	public void OnValidate() {
		ValidateJumper();
	}
	// Simple method to set the right text based on the Jumper
	public void ValidateJumper() {
		// Don't bother running this code if there's no TextMesh
		if (displayText == null) {
			// When none is assigned, a TextMesh on this same object is used, so later validations
			// reuse it without another lookup.
			displayText = transform.GetComponent<TextMesh>();
		}

		if (displayText != null) {
			if (jumper != null) {
				if (jumper.passage != null) {
					// Parsing used: use parsedText
					displayText.text = jumper.passage.parsedText;
				}
			}
		}
	}
}
