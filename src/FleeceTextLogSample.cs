using UnityEngine;
using Fleece;

/// <summary>
/// Appends each line to one TextMesh as a running log. Space continues when allowContinue is set
/// and otherwise begins startJumper.
/// </summary>
public class FleeceTextLogSample : MonoBehaviour, IDrawstring {
	private Drawstring drawstring = new Drawstring();
	public Drawstring GetDrawstring() {
		return drawstring;
	}

	public Jumper startJumper;		// This will be what plays when you press the space bar to begin.

	public TextMesh textMesh;

	public bool immediatelyAllowContinue = true;

	private bool _allowContinue;	// Determines whether you can continue when you press space bar.
	public bool allowContinue {
		get {
			return _allowContinue;
		}
	}

	public string[] choices;

	void Start() {
		// Clear the dialogue box.
		textMesh.text = string.Empty;
	}

	public void Update() {
		// Whenever we hit space bar, we continue... or begin!
		if (Input.GetKeyDown(KeyCode.Space)) {
			// If we're waiting for the user to hit a key, press the space bar.
			if (allowContinue) {
				Continue();
			}
			// Otherwise, if we aren't waiting for the user to hit a key, it's safe to assume we should begin.
			else {
				// This also restarts from startJumper after the dialogue ends, because
				// HideGraphics clears allowContinue.
				Begin(startJumper.passage);
			}
		}
	}

	//###############################
	// Graphics
	//###############################
	// Since this is just a simple text box with no graphics, just clear the text mesh.
	public void ShowGraphics() {
		textMesh.text = string.Empty;
	}
	public void HideGraphics() {
		// We always turn off continue
		_allowContinue = false;
		textMesh.text = string.Empty;
	}

	//###############################
	// Advancing Dialogue
	//###############################
	public void Begin(Passage passage) {
		// We never allow continue at the start or whilst the text is reading.
		_allowContinue = false;
		SetText(drawstring.Begin(passage));
	}
	public void Continue() {
		// We never allow continue whilst the text is reading.
		_allowContinue = false;
		SetText(drawstring.Continue());
	}

	//###############################
	// Displaying Text
	//###############################
	public void SetText(string text) {
		// If this text is not blank, set the text.
		if (text.Length > 0) {
			// "[CLEAR]" tells us to wipe the text for one line. Does nothing to the history.
			if (text == "[CLEAR]") {
				textMesh.text = string.Empty;

				// Immediately advance to the next line, which sets allowContinue itself.
				Continue();
				return;
			}
			// Otherwise, if we didn't encounter a clear command, append our text.
			else {
				textMesh.text += "\n\n> " + text;
			}

			// With this off, nothing here sets allowContinue, so space begins startJumper again
			// instead of continuing.
			if (immediatelyAllowContinue == true) {
				// Trigger this when our text is done reading.
				TextDoneReading();
			}
		}
		// Blank texts mean our dialogue is over, so we should exit by hiding everything.
		else {
			HideGraphics();
		}
	}

	//###############################
	// Done Reading Things
	//###############################
	// Invoked when our Drawstring tells us that our text is done reading.
	public void TextDoneReading() {
		// Check our latest text for possible choices the user can make.
		// FleeceTextLogSample does currently not support this, this is just to show how to gather the choices.
		choices = drawstring.GetChoices();

		// We may now Continue using the space bar.
		_allowContinue = true;
	}
}
