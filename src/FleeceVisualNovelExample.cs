using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fleece;

/// <summary>
/// Script commands (bg, bgm, addnpc, removenpc, clearnpcs, speak) change the scene. Update sends
/// input either to the choice cursor or to the continue prompt.
/// </summary>
public class FleeceVisualNovelExample : MonoBehaviour, IDrawstring {
	//###############################
	// Singleton to refer to.
	//###############################
	public static FleeceVisualNovelExample Instance;

	//###############################
	// The Drawstring.
	//###############################
	private Drawstring drawstring = new Drawstring();
	public Drawstring GetDrawstring() {
		return drawstring;
	}

	//###############################
	// Inputs
	//###############################
	[Header("Input")]
	public KeyCode navUp = KeyCode.UpArrow;
	public KeyCode navDown = KeyCode.DownArrow;
	public KeyCode continueKey = KeyCode.Space;

	//###############################
	// GameObjects (for showing and hiding)
	//###############################
	[Header("GameObjects")]
	public GameObject textBox;
	public GameObject nameBox;
	public GameObject continuePrompt;

	//###############################
	// Text Renderers
	//###############################
	[Header("Text Renderers")]
	public Text textMesh;
	public Text nameTextMesh;
	
	//###############################
	// Choice Box
	//###############################
	[Header("Choice Box")]
	public GameObject choiceBox;		// The overall box.
	public Transform choiceParent;		// Where the choices should parent to.
	public RectTransform choiceCursor;	// The cursor that moves around to point at choices.
	public int selectedChoice;			// The currently selected choice
	public Text choicePrefab;			// The basic text prefab to duplicate for choice options.
	private Text newChoice;				// Support variable for generating choices.
	public List<Text> choices = new List<Text>();	// The list of spawned choice text objects.

	// To make things simple, a Visual Novel engine will automatically generate graphics for background
	// and cast art.
	//###############################
	// Display Settings (Background)
	//###############################
	[Header("Background")]
	[Range(0.0001f, 5f)]
	public float bgFadeTime = 1f;

	/// <summary>
	/// Handles switching backgrounds on and off for the NPCs.
	/// </summary>
	[Serializable]
	public class NPC {
		/// <summary>
		/// Matched against the addnpc argument and copied to the spawned object's name, which
		/// removenpc searches for.
		/// </summary>
		public string name;
		public FleeceVisualNovelNPC prefab;
	}

	/// <summary>
	/// Handles switching backgrounds for this Visual Novel.
	/// </summary>
	[Serializable]
	public class Background {
		public string name;
		public Sprite sprite;
	}

	/// <summary>
	/// Handles the background audio for the VN.
	/// </summary>
	[Serializable]
	public class BackgroundMusic {
		public string name;
		public AudioClip clip;
	}

	/// <summary>
	/// Handles character voices in the Visual Novel.
	/// </summary>
	[Serializable]
	public class VoiceClip {
		public string name;
		public AudioClip clip;
	}

	//###############################
	// Character Data
	//###############################
	[Header("Characters")]
	public Transform npcParent;		// Who to parent to in the scene.
	public NPC[] allNPCs;					// A list of all possible NPCs to show, will navigate through these to find a prefab.
	public List<FleeceVisualNovelNPC> activeNPCs;	// Stores all the current NPCs that are displayed.
	private FleeceVisualNovelNPC tempNPC;	// Support variable for adding and removing NPCs.

	//###############################
	// Text and Navigation
	//###############################
	[Header("Text")]
	public Jumper startJumper;		// This will be what plays when you open the example.
	private string characterName = string.Empty;	// A name box for the VN.

	//###############################
	// Backgrounds
	//###############################
	// The image our background is drawn on. Doing this allows us to fade between two images.
	public bool usingBG2;
	/// <summary>
	/// Two stacked images allow cross-fading. When usingBG2 is true, backgroundRenderer2 is the one
	/// currently shown.
	/// </summary>
	public Image backgroundRenderer;
	public Image backgroundRenderer2;
	public Background[] backgrounds;
	private Color fadeOutCol = new Color(1, 1, 1, 1);
	private Color fadeInCol = new Color(1, 1, 1, 0);
	private Image fadeOutImage;
	private Image fadeInImage;
	private float timer;

	//###############################
	// Audio
	//###############################
	[Header("Audio")]
	public AudioSource bgm;
	public BackgroundMusic[] bgms;
	public AudioClip menuMoveClip;
	public AudioClip continueClip;

	[Header("Character Voices")]
	public AudioSource voiceSource;
	public VoiceClip[] voiceClips;

	void OnEnable() {
		// Listen for Run Command events from the Drawstring.
		drawstring.RunCommandEvent += RunCommand;
	}
	void OnDisable() {
		// Always unsubscribe.
		drawstring.RunCommandEvent -= RunCommand;
	}

	/// <summary>
	/// The first instance becomes Instance and later copies destroy their GameObject. The visited
	/// reset below runs in both cases.
	/// </summary>
	void Awake() {
		if (Instance != null) {
			Destroy(gameObject);
		}
		else {
			Instance = this;
		}
		// Reset the visited rules when we open this example.
		Story.settings.visited.Reset();
	}

	//###############################
	// Showing/Hiding Things
	//###############################
	private bool _showingGraphics;
	public bool showingGraphics {
		get {
			return _showingGraphics;
		}
	}
	private bool _showingContinue;
	public bool showingContinue {
		get {
			return _showingContinue;
		}
	}
	private bool _showingChoices;
	public bool showingChoices {
		get {
			return _showingChoices;
		}
	}
	private string[] choicesText;

	//###############################
	// Advancing Dialogue
	//###############################
	void Start() {
		Begin(startJumper.passage);
	}
	/// <summary>
	/// Choices are hidden before SetText because TextDoneReading may show new ones straight away.
	/// </summary>
	public void Begin(Passage atThisPassage) {
		HideContinue();
		HideChoices();
		ShowGraphics();
		SetText(drawstring.Begin(atThisPassage));
	}
	private void Continue() {
		HideContinue();
		SetText(drawstring.Continue());
	}
	private void MakeChoice(int choice) {
		HideChoices();
		SetText(drawstring.MakeChoice(choice));
	}

	//###############################
	// Showing/Hiding Things
	//###############################
	void ShowGraphics() {
		textBox.SetActive(true);
		nameBox.SetActive(true);
		_showingGraphics = true;
	}
	void HideGraphics() {
		textBox.SetActive(false);
		nameBox.SetActive(false);
		_showingGraphics = false;
	}
	void ShowContinue() {
		continuePrompt.SetActive(true);
		_showingContinue = true;
	}
	void HideContinue() {
		continuePrompt.SetActive(false);
		_showingContinue = false;
	}
	/// <summary>
	/// Rebuilds the menu from choicesText each time, and the cursor starts on the first entry. This
	/// is only reached with two or more choices.
	/// </summary>
	void ShowChoices() {
		choiceBox.SetActive(true);
		_showingChoices = true;
		selectedChoice = 0;

		// Resetting stuff.
		choices.Clear();
		// Destroy is deferred, so the old children are still there this frame; Update indexes only
		// the choices list.
		DestroyAllChildren(choiceParent);

		// Generating choices.
		for (int i = 0; i < choicesText.Length; i++) {
			newChoice = Instantiate(choicePrefab);
			choices.Add(newChoice);

			newChoice.transform.SetParent(choiceParent);
			newChoice.text = choicesText[i];
		}

		// Canvases must be manually refreshed when we immediately set values.
		Canvas.ForceUpdateCanvases();

		AlignCursor(choices[0].rectTransform);
	}
	void HideChoices() {
		choiceBox.SetActive(false);
		_showingChoices = false;
	}

	//###############################
	// Displaying Text
	//###############################
	public void SetText(string text) {
		// Handle our character name tag with regex. This pulls the character name
		// out of any messages that we type.
		Match match = new Regex(@"^\s*(\S+?)\s*:\s*").Match(text);
		if (match.Success) {
			// For example, "Ann: Hi there" gives the name "Ann" and the text "Hi there". The name
			// is a single run of non-space characters.
			characterName = text.Substring(match.Groups[1].Index, match.Groups[1].Length);
			text = text.Remove(match.Index, match.Length);
		}
		else {
			characterName = "???";
		}

		textMesh.text = text;
		nameTextMesh.text = characterName;

		// Our text is done reading!
		TextDoneReading();
	}

	//###############################
	// Done Reading Things
	//###############################
	// Invoked when our Drawstring tells us that our text is done reading.
	private void TextDoneReading() {
		// Check our latest text for possible choices the user can make.
		choicesText = drawstring.GetChoices();
		// There are two choices or more, so we have different things to do.
		if (choicesText.Length > 1) {
			ShowChoices();
		}
		else {
			// Zero or one choice both show the plain continue prompt rather than a menu.
			ShowContinue();
		}
	}

	//###############################
	// Run Commands
	//###############################
	bool RunCommand(string command, string[] args, Parser parser, Passage passage) {
		switch (command) {
			case "bg":
				SwitchBackground(args);
				return true;
			case "bgm":
				SwitchBGM(args);
				return true;
			case "addnpc":
				AddNPC(args);
				return true;
			case "removenpc":
				RemoveNPC(args);
				return true;
			case "clearnpcs":
				ClearNPCS(args);
				return true;
			case "speak":
				Speak(args);
				return true;
			default:
				return false;
		}
	}
	public void SwitchBackground(string[] args) {
		// Each of these commands takes exactly one name. Lookup uses an exact string match, and
		// the first match wins.
		if (args.Length != 1) {
			Debug.Log("Too many arguments!");
			return;
		}

		for (int i = 0; i < backgrounds.Length; i++) {
			if (backgrounds[i].name == args[0]) {
				// Started by name so that a fade still running is stopped first, not run alongside.
				StopCoroutine("CrossFadeBG");
				StartCoroutine("CrossFadeBG", backgrounds[i].sprite);
				return;
			}
		}

		Debug.Log("No background named '" + args[0] + "' found!");
	}

	private IEnumerator CrossFadeBG(Sprite newBG) {
		// If our image is disabled or null, we need to switch things immediately.
		if (backgroundRenderer.sprite == null) {
			backgroundRenderer.sprite = newBG;
			backgroundRenderer.color = fadeOutCol;
			backgroundRenderer2.color = fadeInCol;
			usingBG2 = false;
			yield return null;
		}
		else {
			if (usingBG2) {
				fadeOutImage = backgroundRenderer2;
				fadeInImage = backgroundRenderer;
			} else {
				fadeOutImage = backgroundRenderer;
				fadeInImage = backgroundRenderer2;
			}
			// Flipped before fading so the next switch fades out the image that is fading in now.
			usingBG2 = !usingBG2;

			fadeInImage.sprite = newBG;
			// Runs over bgFadeTime seconds while timer/bgFadeTime falls from 1 to 0; halfway, the
			// incoming alpha is 0.5. Mathf.Lerp clamps t, so overshooting below zero on the last
			// frame still ends at exactly 1 and 0. The Range attribute keeps bgFadeTime above zero
			// in the Inspector, so this division never sees zero from there.
			timer = bgFadeTime;
			while (timer > 0) {
				timer -= Time.deltaTime;
				fadeInCol.a = Mathf.Lerp(1, 0, timer / bgFadeTime);
				fadeOutCol.a = Mathf.Lerp(0, 1, timer / bgFadeTime);
				fadeOutImage.color = fadeOutCol;
				fadeInImage.color = fadeInCol;
				yield return null;
			}
		}
	}

	public void SwitchBGM(string[] args) {
		if (args.Length != 1) {
			Debug.Log("Wrong amount of arguments!");
			return;
		}

		for (int i = 0; i < bgms.Length; i++) {
			if (bgms[i].name == args[0]) {
				// Stops the old track before the clip is swapped and played from the start.
				bgm.Stop();
				bgm.clip = bgms[i].clip;
				bgm.Play();
				return;
			}
		}

		Debug.Log("No background music named '" + args[0] + "' found!");
	}
	public void Speak(string[] args) {
		if (args.Length != 1) {
			Debug.Log("Wrong amount of arguments!");
			return;
		}

		for (int i = 0; i < voiceClips.Length; i++) {
			if (voiceClips[i].name == args[0]) {
				voiceSource.clip = voiceClips[i].clip;
				voiceSource.Play();
				return;
			}
		}

		Debug.Log("No voice clip named '" + args[0] + "' found!");
	}

	//###############################
	// Adding and Removing NPCs
	//###############################
	public void AddNPC(string[] args) {
		if (args.Length != 1) {
			Debug.Log("Wrong amount of arguments!");
			return;
		}
		
		for (int i = 0; i < allNPCs.Length; i++) {
			if (allNPCs[i].name == args[0]) {
				// Each call spawns a new copy, so the same name can be active more than once.
				tempNPC = Instantiate(allNPCs[i].prefab);
				tempNPC.transform.SetParent(npcParent);
				tempNPC.transform.name = allNPCs[i].name;
				activeNPCs.Add(tempNPC);
				return;
			}
		}
		
		Debug.Log("Unable to find NPC named '" + args[0] + "'!");
	}
	public void RemoveNPC(string[] args) {
		if (args.Length != 1) {
			Debug.Log("Wrong amount of arguments!");
			return;
		}
		
		// Removes only the first active NPC with a matching name.
		for (int i = 0; i < activeNPCs.Count; i++) {
			if (activeNPCs[i].transform.name == args[0]) {
				tempNPC = activeNPCs[i];
				activeNPCs.Remove(tempNPC);
				GameObject.Destroy(tempNPC.gameObject);
				return;
			}
		}
		
		Debug.Log("Unable to find NPC in scene named '" + args[0] + "'!");
	}
	public void ClearNPCS(string[] args) {
		if (args.Length != 0) {
			Debug.Log("Too many arguments!");
			return;
		}
		
		int i = 0;
		// i stays at 0. Each Remove shrinks the list, so this drains it from the front until it is
		// empty, and an empty list skips the loop.
		while (i < activeNPCs.Count) {
			tempNPC = activeNPCs[i];
			activeNPCs.Remove(tempNPC);
			GameObject.Destroy(tempNPC.gameObject);
		}
	}
	//###############################
	// General Purpose Methods
	//###############################

	// Deletes all children of a Transform.
	public void DestroyAllChildren(Transform parent) {
		// Destroy is deferred until after the current update, so the children stay in the
		// hierarchy while they are iterated.
		foreach (Transform child in parent) {
			Destroy(child.gameObject);
		}
	}

	// Aligns our cursor with the left of our RectTransform.
	private Vector2 newPos;
	private void AlignCursor(RectTransform choiceRect) {
		// Puts the cursor at the left edge of the choice, level with its pivot.
		newPos.x = choiceRect.position.x + choiceRect.rect.xMin;
		newPos.y = choiceRect.position.y;
		choiceCursor.position = newPos;
	}

	// Update is called once per frame
	void Update() {
		// Choice-handling
		if (showingChoices) {
			if (Input.GetKeyDown(navDown)) {
				// Stops at both ends with no wrap-around, and the move sound plays only when the
				// selection actually changes.
				if (selectedChoice < choices.Count - 1) {
					selectedChoice++;
					AlignCursor(choices[selectedChoice].rectTransform);
					bgm.PlayOneShot(menuMoveClip);
				}
			}
			if (Input.GetKeyDown(navUp)) {
				if (selectedChoice > 0) {
					selectedChoice--;
					AlignCursor(choices[selectedChoice].rectTransform);
					bgm.PlayOneShot(menuMoveClip);
				}
			}

			if (Input.GetKeyDown(continueKey)) {
				// Any voice line still playing is cut off when the player advances.
				voiceSource.Stop();
				MakeChoice(selectedChoice);
				bgm.PlayOneShot(continueClip);
			}
		}
		// Continue-handling
		else if (showingContinue) {
			if (Input.GetKeyDown(continueKey)) {
				voiceSource.Stop();
				Continue();
				bgm.PlayOneShot(continueClip);
			}
		}
	}
}
