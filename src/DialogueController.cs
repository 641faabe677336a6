/*
 * Runs Fleece dialogue trees on screen, one line at a time, through a MultiDrawstring. Static
 * events from jumper triggers, destroy cues, conversation plot points, wingman stingers and the
 * tutorial are filtered by mission failure, the chatter flags and wingmanToListenFor before a tree
 * begins. Each line types out on a SuperTextMesh, whose completion event moves the controller from
 * reading to waiting, or opens a yes/no choice when the passage offers several. Update then reads
 * Rewired player 0 to speed-read, answer, or advance. A Continue that leaves empty text ends the
 * tree and raises the finished events. Passage commands set the speaker, leave to the menu, or
 * play an urgent sound.
 */
using UnityEngine;
using Rewired;
using Fleece;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogueController : MonoBehaviour
{

    public Jumper jumper;
    public SuperTextMesh speaker;
    public SuperTextMesh line;
    public SuperTextMesh[] choiceLines;
    public GameObject buttonY;
    public GameObject buttonN;
    public GameObject readyToProceedIndic;
    public GameObject readyToMakeChoiceIndic;
    public SuperCameraAnchor bottomAnchor;
    public bool timedResponse;
    public bool allowButton = true; //Do you want to be able to read the line by pressing a button? Usually the case, but not always.
    public bool nameEdges = true;   //Do you want the choices to have the edge names in them? Sometimes not.
    public bool autoProceed;
    public bool allowSpeedRead;
    public float autoProceedTime = 3f;
    public int wingmanToListenFor = -1;  //What wingman are we allowed to be triggered by? Leave as -1 if anyone works
    public bool receiveWingmanChatter;   //Do we receive canned responses from wingmen?
    public bool receivePlotChatter;

    public ParticleSystem fxAlert;

    /// <summary>
    /// This holds the current passage position. Its text is what showCurrentLine displays, and
    /// empty text after Continue marks the end of the tree.
    /// </summary>
    private MultiDrawstring drawstring = new MultiDrawstring();

    private Player player;

    [SerializeField] private SpriteRenderer icon;

    [SerializeField, FMODUnity.EventRef]
    private string eReceived;
    [SerializeField, FMODUnity.EventRef]
    private string eShowOptions;
    [SerializeField, FMODUnity.EventRef]
    private string ePickOption;
    [SerializeField, FMODUnity.EventRef]
    private string eRead;
    [SerializeField] private FMODUnity.StudioEventEmitter fAudio;
    [SerializeField] private FMODUnity.StudioEventEmitter fRead;
    [SerializeField] private FMODUnity.StudioEventEmitter fUrgent;
    [SerializeField] private Sprite icoAwacs;
    [SerializeField] private Sprite icoAdmiral;
    [SerializeField] private Sprite icoAries;
    /// <summary>
    /// Time.time when the options appeared. Update compares it with a 4 second limit when
    /// timedResponse is set.
    /// </summary>
    private float timeShownOptions;
    /// <summary>
    /// showingOptions, waiting and reading mark the phase. reading is set while a line types,
    /// waiting after it finishes, and showingOptions while a choice is up. Update tests
    /// showingOptions before waiting, because both are set when options open.
    /// </summary>
    private bool showingOptions;
    private string[] options;
    private float timeCompletedLine;
    private bool displaying;
    private bool reading;
    private bool missionFailed;
    [SerializeField] private Camera cam;
    private float timeLastReadout;
    private bool waiting;

    /// <summary>
    /// When not empty, this replaces the passage text on screen and keeps choices from opening.
    /// setName fills it with dots for a dead wingman.
    /// </summary>
    private string overrideText = string.Empty;

    /// <summary>
    /// Holds 0 after Assent and 1 after Dissent, as passed to MakeChoice and MadeChoice.
    /// </summary>
    private int lastChoice = -1;



    /// <summary>
    /// Handles the setname command by mapping a lowercased speaker key to a name and portrait.
    /// Wingman keys resolve through the squadron's live callsign and portrait. When that wingman is
    /// dead in any way, the name is blanked, the fallback portrait is shown and the line becomes
    /// dots. An unknown key keeps the placeholder name and leaves the icon sprite unchanged.
    /// </summary>
    private void setName(string n)
    {
        Sprite createdPortrait = null;
        n = n.ToLower();
        // Cleared first so a previous dead speaker's dots don't carry over to the next speaker.
        overrideText = string.Empty;

        string createdName = "__unknown_transmission"; //Gray, uncertain transmission
        int wmanID = -1;
        switch (n)
        {
            case "awacs":
                createdName = "A.W.A.C.S Zenith";
                createdPortrait = icoAwacs;
                overrideText = string.Empty;
                break;
            case "anders":
                createdName = "Admiral Anders";
                createdPortrait = icoAdmiral;
                overrideText = string.Empty;
                break;
            case "virgo":
                wmanID = 0;
                break;
            case "taur":
            case "taurus":
                wmanID = 1;
                break;
            case "scorp":
            case "scorpio":
                wmanID = 2;
                break;
            case "pisces":
                wmanID = 3;
                break;
            case "gem":
            case "gemini":
                wmanID = 4;
                break;
            case "libra":
                wmanID = 5;
                break;
            default:
                break;
        }

        if (wmanID > -1)
        {
            if (!GameMaster.Instance.WingmanDeadInAnyWay(wmanID))
            {
                createdName = GameMaster.Instance.Squadron[wmanID].Callsign;
                createdPortrait = GameMaster.Instance.Squadron[wmanID].Portrait;
                overrideText = string.Empty;
            }
            else
            {
                createdName = "";
                createdPortrait = icoAries;
                overrideText = "......"; 
            }
        }

        if (icon && createdPortrait)
            icon.sprite = createdPortrait;
        speaker.text = createdName;
        if (fAudio)
        {
            fAudio.Event = eReceived;
            fAudio.Play(true);
        }
        if (fxAlert)
        {
            fxAlert.Play();
        }
    }
    /// <summary>
    /// MadeChoice is raised only from chooseOptions, not from the timed default in choseDefault.
    /// </summary>
    public event ChoiceMaker MadeChoice;
    public event ReadingFinisher BeganReadingTree;
    public event ReadingFinisher FinishedReadingPassage;
    public event ReadingFinisher FinishedReadingTree;
    /// <summary>
    /// This event is static, so its listeners hear it from any controller whose Rewired player id
    /// is 0.
    /// </summary>
    public static event ReadingFinisher P1FinishedReadingTree;
    public static event Lefter Left;
    /// <summary>
    /// True from begin until Update ends the tree. The cue, plot and stinger handlers check it to
    /// decide whether they may interrupt.
    /// </summary>
    public bool Displaying { get { return displaying; } }

    /// <summary>
    /// Handles the left command by notifying Left listeners, then returning to the menu through
    /// GameMaster.
    /// </summary>
    private void left()
    {
        if (Left != null)
            Left();
        GameMaster.Instance.ToMenu();
    }

    private void kill()
    {

    }

    private void jam()
    {

    }

    /// <summary>
    /// Puts the drawstring's current text, or overrideText, on the line and starts typing it out.
    /// When typing finishes, the line's OnCompleteEvent calls Line_OnCompleteEvent. Clearing
    /// waiting stops Update from advancing mid-line.
    /// </summary>
    private void showCurrentLine()
    {
        waiting = false;
        speaker.gameObject.SetActive(true);
        speaker.Rebuild();
        line.gameObject.SetActive(true);
        line.Text = overrideText == string.Empty ? drawstring.text : overrideText;        
        line.Rebuild();
        line.Read();
        reading = true;
    }

    /// <summary>
    /// Choice texts fill choiceLines only when nameEdges is set, and options beyond the number of
    /// choiceLines are dropped. The Y/N buttons appear either way, and timeShownOptions starts the
    /// timed-response clock.
    /// </summary>
    private void showOptions()
    {
        setBottomRoot();
        if (nameEdges)
        {
            for (int i = 0; i < options.Length; i++)
            {
                if (i < choiceLines.Length)
                {
                    choiceLines[i].gameObject.SetActive(true);
                    choiceLines[i].text = options[i];
                    choiceLines[i].Read();
                }
            }
        }
        timeShownOptions = Time.time;
        showingOptions = true;
        if (readyToMakeChoiceIndic)
            readyToMakeChoiceIndic.SetActive(true);
        buttonY.SetActive(true);
        buttonN.SetActive(true);
        if(fAudio)
        {
            fAudio.Event = eShowOptions;
            fAudio.Play(true);
        }
    }

    /// <summary>
    /// Assent maps to choice 0 and Dissent to 1. The drawstring receives the choice before
    /// MadeChoice listeners hear it, then the drawstring's current text is shown.
    /// </summary>
    private void chooseOptions(bool y= false)
    {
        if (readyToMakeChoiceIndic)
            readyToMakeChoiceIndic.SetActive(false);
        showingOptions = false;


        for (int i = 0; i < choiceLines.Length; i++)
        {
            choiceLines[i].gameObject.SetActive(false);
        }
        buttonY.SetActive(false);
        buttonN.SetActive(false);
        if (fAudio)
        {
            fAudio.Event = ePickOption;
            fAudio.Play(false);
        }

        lastChoice = y ? 0 : 1;
        drawstring.MakeChoice(lastChoice);
        if (MadeChoice != null)
            MadeChoice(lastChoice);
        showCurrentLine();
    }

    /// <summary>
    /// Selects the branch for the current wingman, advances the drawstring and shows the resulting
    /// line.
    /// </summary>
    private void autoChoseBasedOnWingman()
    {
        Debug.Log(GameMaster.Instance.CurrentWingmanID);
        drawstring.SetDefaultContinuationBranch(GameMaster.Instance.CurrentWingmanID);
        drawstring.Continue();
        showCurrentLine();
    }

    /// <summary>
    /// Timeout path. It hides the choice UI like chooseOptions, but picks choice 1 without the pick
    /// sound or the MadeChoice event.
    /// </summary>
    private void choseDefault()
    {
        if (readyToMakeChoiceIndic)
            readyToMakeChoiceIndic.SetActive(false);
        showingOptions = false;
        for (int i = 0; i < choiceLines.Length; i++)
            choiceLines[i].gameObject.SetActive(false);
        buttonY.SetActive(false);
        buttonN.SetActive(false);
        drawstring.MakeChoice(1);
        showCurrentLine();
    }

    private void setBottomRoot()
    {
        if (bottomAnchor)
        {
            // Takes the viewport y of the line's bottom-right corner and lowers it by 0.05. For
            // example, a bottom edge at 0.30 puts the anchor at 0.25.
            bottomAnchor.verticalPosition = cam.WorldToViewportPoint(line.bottomRightBounds).y - 5f / 100f;
            bottomAnchor.Refresh();
        }
    }

    /// <summary>
    /// Runs when the line finishes typing. If there is more than one choice and no override text,
    /// the options open. Otherwise the completion time is recorded for autoProceed and the proceed
    /// indicator is shown.
    /// </summary>
    private void Line_OnCompleteEvent()
    {
        reading = false;
        waiting = true;
        options = drawstring.GetChoices();
        if (options.Length > 1 && overrideText == "")
        {
            showOptions();
            return;
        }
        else
        {
            timeCompletedLine = Time.time;
            if (readyToProceedIndic)
                readyToProceedIndic.SetActive(true);
            return;
        }

    }
    /// <summary>
    /// Starts a tree from the jumper's passage. It makes the current wingman the default branch,
    /// begins the drawstring, sets waiting and displaying, raises BeganReadingTree and shows the
    /// first line.
    /// </summary>
    private void begin(Fleece.Jumper j)
    {
        // Dereferences the passed jumper, so a missing one throws here before anything is shown.
        _ = j.id;
        drawstring.SetDefaultContinuationBranch(GameMaster.Instance.CurrentWingmanID);
        drawstring.Begin(j.passage, GameMaster.Instance.CurrentWingmanID);
        waiting = true;
        displaying = true;
        if (BeganReadingTree != null)
            BeganReadingTree();
        showCurrentLine();
    }
    /// <summary>
    /// Same start sequence as the jumper overload, taking the passage directly.
    /// </summary>
    private void begin(Fleece.Passage passage)
    {
        drawstring.SetDefaultContinuationBranch(GameMaster.Instance.CurrentWingmanID);
        drawstring.Begin(passage, GameMaster.Instance.CurrentWingmanID);
        waiting = true;
        displaying = true;
        if (BeganReadingTree != null)
            BeganReadingTree();
        showCurrentLine();
    }
    /// <summary>
    /// This handler doesn't check displaying, so a triggered jumper restarts the drawstring even in
    /// the middle of a tree.
    /// </summary>
    private void JumperTrigger_TriggeredDialogue(Jumper j, bool isPlot)
    {
        if (missionFailed)
            return;
        //Do not do anything if we are not allowing wingman chatter right now.
        //This is a cleaner way to check than any other version
        if (!receivePlotChatter & isPlot)
            return;
        if (!isPlot && !receiveWingmanChatter)
            return;

        begin(j);
    }

    /// <summary>
    /// Subscribes to the static dialogue sources. OnDisable removes the same handlers, so a
    /// disabled controller stops receiving static events.
    /// </summary>
    private void OnEnable()
    {
        TutorialController.TutorialDialogueRequest += TutorialController_TutorialDialogueRequest;
        JumperTrigger.TriggeredDialogue += JumperTrigger_TriggeredDialogue;
        ConversationManager.WingmanStinger += ConversationManager_WingmanStinger;
        ConversationManager.ArrivedAtPlot += ConversationManager_ArrivedAtPlot;
        CueDialogueOnDestroy.Cued += CueDialogueOnDestroy_Cued;
        WingmanUI.Killed -= WingmanUI_Killed;
        MissionController.MissionComplete += MissionController_MissionComplete;
        drawstring.RunCommandEvent += Drawstring_RunCommandEvent;
    }

    /// <summary>
    /// Only a failure sets missionFailed, and nothing shown clears it. After that, the jumper, cue,
    /// plot and stinger handlers ignore all dialogue.
    /// </summary>
    private void MissionController_MissionComplete(bool succeeded)
    {
        if (!succeeded)
            missionFailed = true;
    }

    private void CueDialogueOnDestroy_Cued(Jumper j, bool isPlot)
    {
        if (missionFailed)
            return;
        //Do not do anything if we are not allowing wingman chatter right now.
        //This is a cleaner way to check than any other version
        if (!receivePlotChatter & isPlot)
            return;
        if (!isPlot && !receiveWingmanChatter)
            return;

        // A controller tied to a specific wingman stays silent for wingman chatter once that
        // wingman is dead in any way.
        if (!isPlot && receiveWingmanChatter && wingmanToListenFor > -1 && GameMaster.Instance.WingmanDeadInAnyWay(wingmanToListenFor))
            return;

        // Cues never interrupt a tree that is already displaying.
        if (!displaying){
            begin(j);
        }
    }

    private void ConversationManager_ArrivedAtPlot(Jumper j, bool isPlot, int wingman, bool important= false)
    {
        if (missionFailed)
            return;
        //Do not do anything if we are not allowing wingman chatter right now.
        //This is a cleaner way to check than any other version
        if (!receivePlotChatter & isPlot)
            return;
        if (!isPlot && !receiveWingmanChatter)
            return;
        // A wingman given in the event must equal wingmanToListenFor. A controller left at -1
        // therefore only takes events whose wingman is -1.
        if (wingman > -1 && wingman != wingmanToListenFor)
            return;
        if (!isPlot && receiveWingmanChatter && wingmanToListenFor > -1 && wingmanToListenFor<GameMaster.Instance.Squadron.Length &&  GameMaster.Instance.WingmanDeadInAnyWay(wingmanToListenFor))
            return;
        // important lets this dialogue begin even while another tree is displaying.
        if (!displaying || important)
        {
            begin(j);
        }
    }

    /// <summary>
    /// Picks the pilot's jumper for the stinger type, and returns for any other type. A killed
    /// stinger still passes for a dead pilot, tints the icon red, and may begin even while a tree
    /// is displaying. A null jumper or one with id 0 is never started.
    /// </summary>
    private void ConversationManager_WingmanStinger(WingmanStingerType s, Pilot p)
    {
        if (missionFailed)
            return;
        if (wingmanToListenFor > -1 && wingmanToListenFor != p.ID)
            return;
        if (GameMaster.Instance.WingmanDeadInAnyWay( p.ID) && s != WingmanStingerType.killed)
            return;

        if (!receiveWingmanChatter)
            return;


        Jumper j = null;
        switch (s)
        {
            case WingmanStingerType.assist:
                j = p.jAssist;
                break;
            case WingmanStingerType.killed:
                j = p.jKilled;
                icon.color = Color.red;
                break;
            case WingmanStingerType.lowHealth:
                j = p.jInDanger;
                break;
            case WingmanStingerType.playerLowHealth:
                j = p.jPlayerLowHealth;
                break;
            case WingmanStingerType.playerKilled:
                j = p.jPlayerKilled;
                break;
            case WingmanStingerType.playerKill:
                j = p.jPlayerKillEnemy;
                break;
            case WingmanStingerType.killedAce:
                j = p.jKilledAce;
                break;
            default:
                return;
        }
        if (j != null)
            Debug.Log(j.id);

        if (!displaying || s == WingmanStingerType.killed)
        {
            if (j != null && j.id != 0)
            {
                begin(j);
            }
        }
    }

    /// <summary>
    /// Only controllers listening for everyone (-1) take tutorial passages. A null passage is
    /// logged and still passed on to begin.
    /// </summary>
    private void TutorialController_TutorialDialogueRequest(Fleece.Passage passage)
    {
        if (passage == null)
            Debug.LogError("Null passage received");
        if (wingmanToListenFor != -1)
            return;
        begin(passage);
    }

    private void OnDisable()
    {
        drawstring.RunCommandEvent -= Drawstring_RunCommandEvent;
        TutorialController.TutorialDialogueRequest -= TutorialController_TutorialDialogueRequest;
        JumperTrigger.TriggeredDialogue -= JumperTrigger_TriggeredDialogue;
        ConversationManager.WingmanStinger -= ConversationManager_WingmanStinger;
        ConversationManager.ArrivedAtPlot -= ConversationManager_ArrivedAtPlot;
        CueDialogueOnDestroy.Cued -= CueDialogueOnDestroy_Cued;
        MissionController.MissionComplete -= MissionController_MissionComplete;

        WingmanUI.Killed -= WingmanUI_Killed;
    }

    private void WingmanUI_Killed(Pilot pilot, bool dead)
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        // Falls back to the main camera for setBottomRoot. It then hooks the line's print and
        // complete events, which drive the readout sound and the move from reading to waiting, and
        // hides the dialogue UI until a tree begins.
        if (!cam)
        {
            cam = Camera.main;
        }
        player = ReInput.players.GetPlayer(0);
        line.text = "";
        line.gameObject.SetActive(false);
        line.OnCompleteEvent += Line_OnCompleteEvent;
        line.OnPrintEvent += Line_OnPrintEvent;
        if (readyToProceedIndic)
            readyToProceedIndic.SetActive(false);
        if (readyToMakeChoiceIndic)
            readyToMakeChoiceIndic.SetActive(false);
        speaker.gameObject.SetActive(false);
        if (buttonN && buttonY)
        {
            buttonN.SetActive(false);
            buttonY.SetActive(false);
        }
        // Null-checked like the guarded call above, as readyToMakeChoiceIndic is optional.
        if (readyToMakeChoiceIndic)
            readyToMakeChoiceIndic.SetActive(false);
    }

    /// <summary>
    /// Plays a readout tick for printed text, throttled to one every 0.05 s. The event is
    /// reassigned only when it differs from eRead.
    /// </summary>
    private void Line_OnPrintEvent()
    {
        if(fRead)
        {
            if (Time.time - timeLastReadout < 0.05f)
                return;
            if (fRead.Event != eRead)
            {
                fRead.Event = eRead;
                fRead.Play(true);
                timeLastReadout = Time.time;
            }
            else
            {
                fRead.Play(false);
                timeLastReadout = Time.time;
            }
        }
    }

    /// <summary>
    /// Returns true for setname, left and urgent, and false for any other command. setname reads
    /// args[0], so it needs at least one argument.
    /// </summary>
    private bool Drawstring_RunCommandEvent(string command, string[] args, Fleece.Parser parser, Passage passage)
    {
        switch (command)
        {
            case "setname":
            case "setName":
                setName(args[0]);
                break;
            case "left":
                left();
                break;
            case "urgent":
                fUrgent.Play(false);
                break;
            default:
                return false;
        }
        return true;
    }

    // Update is called once per frame
    void Update()
    {
        // Fire1 during typing only speeds up the readout; advancing waits for the waiting phase.
        if(reading && allowSpeedRead && player.GetButtonDown("Fire1"))
        {
            line.SpeedRead();
        }


        if (showingOptions)
        {
            // Without timedResponse, the options wait for input indefinitely.
            if (Time.time - timeShownOptions > 4f)
            {
                if (timedResponse)
                {
                    choseDefault();
                    return;
                }
            }
            if (player.GetButtonDown("Assent"))
            {
                chooseOptions(true);
            }
            else if (player.GetButtonDown("Dissent"))
            {
                chooseOptions(false);
            }

        }
        else if (waiting)
        {
            if (readyToProceedIndic && !readyToProceedIndic.activeInHierarchy)
            {
                setBottomRoot();
                readyToProceedIndic.SetActive(true);
            }
            // timeCompletedLine is set only when a line completes without options. For example,
            // with autoProceedTime 3, a line completed at 10 s advances on the first frame after
            // 13 s.
            if (Time.time - timeCompletedLine > autoProceedTime && autoProceed)
            {
                drawstring.Continue();
                if (drawstring.text != string.Empty)
                {
                    showCurrentLine();
                }
                else
                {
                    if (speaker.gameObject.activeInHierarchy)
                        speaker.gameObject.SetActive(false);
                    if (line.gameObject.activeInHierarchy)
                        line.gameObject.SetActive(false);
                    waiting = false;
                    if (FinishedReadingTree != null)
                        FinishedReadingTree();
                    // The auto-proceed ending raises P1FinishedReadingTree. The Fire1 ending below
                    // raises only FinishedReadingTree.
                    if(player.id == 0 && P1FinishedReadingTree!= null)
                    {
                        P1FinishedReadingTree();
                    }
                    displaying = false;
                    return;
                }
            }
            else if (player.GetButtonDown("Fire1") && allowButton)
            {
                drawstring.Continue();
                if (drawstring.text != string.Empty)
                {
                    showCurrentLine();
                }
                else
                {
                    if (speaker.gameObject.activeInHierarchy)
                        speaker.gameObject.SetActive(false);
                    if (line.gameObject.activeInHierarchy)
                        line.gameObject.SetActive(false);
                    waiting = false;
                    if (FinishedReadingTree != null)
                        FinishedReadingTree();
                    displaying = false;
                    return;
                }
            }
        }
        else
        {
            if (readyToProceedIndic)
            {
                if (readyToProceedIndic.activeInHierarchy)
                {
                    readyToProceedIndic.SetActive(false);
                }
            }

        }
    }

    /// <summary>
    /// ChoiceMaker receives 0 for Assent or 1 for Dissent.
    /// </summary>
    public delegate void ChoiceMaker(int choice);
    public delegate void Lefter();
    public delegate void ReadingFinisher();
}
