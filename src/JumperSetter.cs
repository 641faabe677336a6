/*
 * Begins this component's Jumper passage on the assigned dialogue box when SetJumper runs.
 */
using UnityEngine;

public class JumperSetter : MonoBehaviour {
	public FleeceDialogueExample dialogueBox;
	public Fleece.Jumper jumper;

	public void SetJumper() {
		dialogueBox.Begin(jumper.passage);
	}
}
