/*
 * Shows radio dialogue lines from a Drawstring passage, pacing them by the text mesh's completion
 * event and by timers in Update. A TriggeredDialogue event calls begin, which starts the passage
 * and reads its first line. When a line finishes reading, the control either shows options if
 * there are two or more choices, or continues the story and starts a 3-second hold. Update then
 * reads the next line, or clears the speaker and line and ends the display once the text is empty;
 * options time out after 4 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using DG.Tweening;
using XInputDotNetPure;
using FMODUnity;
using Fleece;

public class RadioChatterDialogViewer : MonoBehaviour {
	public Jumper jumper;
	public SuperTextMesh speaker;
	public SuperTextMesh line;
	public GameObject buttonY, buttonN;
	private Drawstring drawstring;
	private Player player;
	private float timeShownOptions;
	private bool displaying;
	private bool showingOptions;
	private float timeCompletedLine;
	private bool waiting;

	void setName (string name){
		speaker.text = name;
	}

	void proceed(){
		waiting = false;
		speaker.gameObject.SetActive (true);
		speaker.Rebuild ();
		line.text = drawstring.text;
		line.Read ();
	}

	void showOptions(){
		timeShownOptions = Time.time;
		showingOptions = true;
		buttonY.SetActive (true);
		buttonN.SetActive (true);
	}

	void chooseOptions(bool y = false){
		showingOptions = false;
		buttonY.SetActive (false);
		buttonN.SetActive (false);
		// Assent maps to choice 0, and both Dissent and the timeout map to choice 1.
		drawstring.MakeChoice (y ? 0 : 1);
		proceed ();
	}

	void choseDefault(){
		showingOptions = false;
		buttonY.SetActive (false);
		buttonN.SetActive (false);
		drawstring.MakeChoice (1);
		proceed ();
	}

	void Line_OnCompleteEvent (){
		waiting = true;
		if (drawstring.GetChoices ().Length > 1) {
			showOptions ();
			return;
		}
		drawstring.Continue ();
		// Update proceeds 3 s after this stamp, so a line that finishes at 10 s is followed at 13
		// s.
		timeCompletedLine = Time.time;
	}

	void begin(Jumper j){
		drawstring.Begin (j.passage);
		// proceed clears waiting at once, while displaying stays true until Update finds no
		// further text.
		waiting = true;
		displaying = true;
		proceed ();
	}

	void JumperTrigger_TriggeredDialogue (Jumper j, bool isPlot){
		Debug.Log ("Triggered dialogue");
		begin (j);
	}

	void ConversationManager_WingmanStinger (WingmanStingerType s, Jumper d){
		if(!displaying)  //on some very rare occasions, this happens the same frame as the dialogue, so make exception
			begin(d);
	}

	void OnEnable(){
		JumperTrigger.TriggeredDialogue += JumperTrigger_TriggeredDialogue;
	}

	void OnDisable(){
		JumperTrigger.TriggeredDialogue -= JumperTrigger_TriggeredDialogue;
	}

	void Start(){
		player = ReInput.players.GetPlayer (0);
		drawstring = new Drawstring ();
		line.OnCompleteEvent += Line_OnCompleteEvent;
		line.text = "";
		speaker.gameObject.SetActive(false);
		buttonN.SetActive (false);
		buttonY.SetActive (false);
	}

	void Update(){
		if (showingOptions) {
			if (Time.time - timeShownOptions > 4) {
				choseDefault ();
				return;
			}
			if (player.GetButtonDown ("Assent")) {
				chooseOptions (true);
			} else if (player.GetButtonDown ("Dissent")) {
				chooseOptions ();
			}
		} else if(waiting){
			if (Time.time - timeCompletedLine > 3) {
				if (drawstring.text != string.Empty) {
					proceed ();
					return;
				}
				
				if (speaker.gameObject.activeInHierarchy) {
					speaker.gameObject.SetActive (false);
				}
				if (line.enabled) {
					line.text = "";
				}
				displaying = false;
			}
		}
	}
}
