using UnityEngine;
using UnityEngine.UI;
using Fleece;

/// <summary>
/// A plain dialogue box. Begin shows a passage piece by piece in one Text; the continue key
/// advances. When a piece ends in two or more choices they are listed under it, numbered, and
/// the matching choice key picks one. A blank piece without choices ends the dialogue and hides
/// the box.
/// </summary>
public class FleeceDialogueExample : MonoBehaviour, IDrawstring {
	private Drawstring drawstring = new Drawstring();
	public Drawstring GetDrawstring() {
		return drawstring;
	}

	public Jumper startJumper;		// Plays on Start. JumperSetter can restart the box elsewhere.

	public GameObject box;			// Shown while there is dialogue.
	public Text dialogueText;

	public KeyCode continueKey = KeyCode.Space;
	public KeyCode[] choiceKeys = { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4 };

	private string[] choices = new string[0];

	void Start() {
		Begin(startJumper.passage);
	}

	public void Begin(Passage passage) {
		SetText(drawstring.Begin(passage));
	}

	void Update() {
		if (!box.activeSelf)
			return;

		if (choices.Length > 1) {
			for (int i = 0; i < choices.Length && i < choiceKeys.Length; i++) {
				if (Input.GetKeyDown(choiceKeys[i])) {
					SetText(drawstring.MakeChoice(i));
					return;
				}
			}
		}
		else if (Input.GetKeyDown(continueKey)) {
			SetText(drawstring.Continue());
		}
	}

	void SetText(string text) {
		// Choices are only offered with two or more; one link just continues.
		choices = drawstring.GetChoices();
		box.SetActive(text.Length > 0 || choices.Length > 1);

		if (choices.Length > 1) {
			for (int i = 0; i < choices.Length; i++)
				text += "\n" + (i + 1) + ". " + choices[i];
		}

		dialogueText.text = text;
	}
}
