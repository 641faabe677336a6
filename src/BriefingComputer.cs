/*
 * Runs a mission briefing screen. Start resolves the current mission's briefing passage from the
 * Story into jumper and puts the upper-case mission name into tTitle. BeginBriefing then plays a
 * boot sequence: the logo shrinks, the slogan and booting text appear, an animated "Initializing"
 * line runs, and the operation header and title are read. After that, Drawstring starts reading
 * the passage into tContent. SuperTextMesh completion callbacks set the flags that the coroutines
 * and Update poll, so each stage moves on only when the matching text has finished typing.
 */
using DG.Tweening;
using FMODUnity;
using Fleece;
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serialized per-slide settings: slide text plus flags for opening each image and for resizing the
/// main text, exposed through read-only getters.
/// </summary>
[System.Serializable]
public class BriefingSlide
{
    [SerializeField]
    string content;
    [SerializeField]
    bool image1;
    [SerializeField]
    bool image2;
    [SerializeField]
    bool mainToFull;
    [SerializeField]
    bool mainToHalf;

    public string Content { get { return content; } }
    public bool OpenImage1 { get { return image1; } }
    public bool OpenImage2 { get { return image2; } }
    public bool MainToHalf { get { return mainToHalf; } }
    public bool MainToFull { get { return mainToFull; } }

}

[System.Serializable]
public class Briefing
{
    public List<BriefingSlide> slides;
}

public class BriefingComputer : MonoBehaviour
{
    public delegate void Briefer();
    /// <summary>
    /// Raised from awaitInput when Drawstring yields empty text after Continue, meaning the passage
    /// is exhausted; the null check covers the case of no subscribers.
    /// </summary>
    public static event Briefer BriefingCompleted;

    public Story story;
    public Jumper jumper;
    Drawstring drawstring;
    Rewired.Player player;
    [SerializeField]
    Briefing briefing;

    [SerializeField]
    SuperTextMesh tInitialize;
    [SerializeField]
    SuperTextMesh tOperationHeader;
    [SerializeField]
    SuperTextMesh tTitle;
    [SerializeField]
    SuperTextMesh img1Loading;
    [SerializeField]
    SuperTextMesh img2Loading;
    [SerializeField]
    SuperTextMesh tBooting;
    [SerializeField]
    SuperTextMesh tSlogan;
    [SerializeField]
    SuperTextMesh tContent;
    [SerializeField]
    SuperTextMesh tPressSomething;
    [SerializeField]
    RectTransform mainText;
    [SerializeField]
    RectTransform mainText2;
    [SerializeField]
    Transform logoRect;
    [SerializeField]
    Transform logoRoot;
    [SerializeField]
    UnityEngine.UI.RawImage img1;
    [SerializeField]
    UnityEngine.UI.RawImage img2;
    [SerializeField]
    UnityEngine.UI.Image topBorder;

    Vector2 mainTextOffsetMin;
    Vector2 mainTextOffsetMax;
    Vector2 topBorderOffsetMin;
    Vector2 topBorderOffsetMax;

    [SerializeField]
    StudioEventEmitter fRead;
    [EventRef, SerializeField]
    string eNextPage;
    [EventRef, SerializeField]
    string eRead;

    bool initDone;
    bool bootTextCompleted;
    /// <summary>
    /// awaitingInput and reading together decide what Accept does in Update: advance when the
    /// Proceed prompt has finished, or speed-read while content is still typing.
    /// </summary>
    bool awaitingInput;
    bool briefingStarted;
    bool briefingFinished;
    bool reading;

    bool initTextDone;
    bool titleDone;

    public MeshRenderer proceedIcon;
    bool proceeded;
    string title;

    GameMaster gm;


    /// <summary>
    /// Time of the last read-sound trigger, used by printEvent to limit replays to one every 0.05
    /// s.
    /// </summary>
    float timeLastReadout;

    public void BeginBriefing()
    {
        StartCoroutine(beginBriefing());
    }

    /// <summary>
    /// Each stage waits for the one before it: the booting text's completion callback sets
    /// bootTextCompleted, then topText runs to its end before startPresentation.
    /// </summary>
    IEnumerator beginBriefing()
    {
        yield return new WaitForSeconds(1f);

        logoRoot.DOScale(Vector3.one * .3f, .1f);
        tSlogan.Text = "FOR THE DREAMS OF TOMORROW.";

        yield return new WaitForSeconds(1.5f);

        // The handler must be attached before Read, because the loop below only ends when it sets
        // bootTextCompleted.
        tBooting.OnCompleteEvent += TBooting_OnCompleteEvent;
        tBooting.Read();

        while (!bootTextCompleted)
        {
            yield return null;
        }

        yield return StartCoroutine(topText());

        startPresentation();
    }

    private void TBooting_OnCompleteEvent()
    {
        bootTextCompleted = true;
    }

    void startPresentation()
    {
        // Guard so a second call cannot restart the passage from its beginning.
        if(briefingStarted)
        {
            return;
        }
        briefingStarted = true;
        briefingFinished = false;

        // Drawstring starts at the passage that Start assigned to jumper; tContent then types its
        // text out.
        drawstring.Begin(jumper.passage);
        tContent.text = drawstring.text;
        tContent.Read();
        reading = true;
    }

    private void TContent_OnCompleteEvent()
    {
        // Proceed is offered only when the current node has zero or one choice; with more choices
        // nothing happens here.
        if (drawstring.GetChoices().Length <= 1)
        {
            showContinuePrompt();
        }
    }

    /// <summary>
    /// Hooked to tPressSomething's completion in Start, so Accept advances only after the Proceed
    /// prompt has finished typing.
    /// </summary>
    void proceedPromptFinishedReading()
    {
        awaitingInput = true;
        reading = false;
    }

    void showContinuePrompt()
    {
        proceedIcon.enabled = true;
        tPressSomething.text = "Proceed";
        tPressSomething.gameObject.SetActive(true);
        tPressSomething.Read();
    }

    /// <summary>
    /// Called from Update on Accept once the prompt is done. It restarts the read sound, hides the
    /// prompt and asks Drawstring for the next text; an empty string ends the briefing instead of
    /// showing more content.
    /// </summary>
    void awaitInput()
    {
        fRead.Stop();
        fRead.Event = eRead;
        fRead.Play(true);
        awaitingInput = false;
        tPressSomething.gameObject.SetActive(false);
        drawstring.Continue();
        
        if (drawstring.text == "")
        {
            if(BriefingCompleted != null)
            {
                BriefingCompleted();
            }
        }
        else
        {
            tContent.text = drawstring.text;
            tContent.Read();
            reading = true;
            proceedIcon.enabled = false;
        }
    }

    /// <summary>
    /// Types the init line and waits for its callback, then redraws it with cycling dots. Next it
    /// shows the success line word by word, moves the logo into a corner, clears the boot and
    /// slogan text, and reads the header and title, waiting on titleDone.
    /// </summary>
    IEnumerator topText()
    {
        string msg = "Initializing briefing";
        tInitialize.text = msg;
        tInitialize.OnCompleteEvent += TInitialize_OnCompleteEvent;
        tInitialize.Read();
        while (!initTextDone)
        {
            yield return null;
        }
        // Random.Range with int arguments excludes the maximum, so this gives 9 to 17 steps of
        // 0.22 s. The dots run 1, 2, 3, 1, and so on: x=0 gives ".", x=1 "..", x=2 "...", x=3 ".".
        int load = Random.Range(9, 18);
        
        for(int x = 0; x < load; x++)
        {
            string symbols = "";
            for (int i = 0; i < x % 3 + 1; i++)
            {
                symbols += ".";
            }
            // A readDelay of 0 plus Rebuild shows each dotted version at once rather than typing
            // it.
            tInitialize.readDelay = 0;
            tInitialize.text =  msg + symbols;
            tInitialize.Rebuild();
            yield return new WaitForSeconds(.22f);
        }
        
        tInitialize.text = "Load successful. Commencing with presentation...";

        tInitialize.drawOrder = SuperTextMesh.DrawOrder.OneWordAtATime;
        tInitialize.readDelay = .05f;
        tInitialize.Read();

        logoRect.DOScale(Vector3.one * .1f, .3f);
        logoRect.DOLocalMove(new Vector3(-.8f, .7f, .8f), .4f);

        tBooting.text = tSlogan.text = "";

        initDone = true;

        tOperationHeader.text = "OPERATION";
        tOperationHeader.Read();

        tTitle.OnCompleteEvent += TTitle_OnCompleteEvent;
        tTitle.Read();

        while(!titleDone)
        {
            yield return null;
        }

        // Slides the header to y 0.75, shifts its x by 0.1 and keeps its z.
        tOperationHeader.transform.DOLocalMove(new Vector3(tOperationHeader.transform.localPosition.x + .1f, .75f, tOperationHeader.transform.localPosition.z), .5f);

        yield return new WaitForSeconds(.5f);

        yield return true;
    }

    private void TTitle_OnCompleteEvent()
    {
        titleDone = true;
    }

    private void TInitialize_OnCompleteEvent()
    {
        initTextDone = true;
    }

    /// <summary>
    /// Toggles the label's active state seven times at 0.1 s to make it blink. The explicit
    /// SetActive(false) then hides the label whatever state the toggles left, before the image is
    /// shown; closeImage does the same but hides the image.
    /// </summary>
    IEnumerator loadImage(bool firstImage)
    {
        RawImage image = firstImage ? img1 : img2;
        SuperTextMesh label = firstImage ? img1Loading : img2Loading;
        label.text = "ACCESSING...";

        for (int i = 0; i < 7; i++)
        {
            label.gameObject.SetActive(!label.gameObject.activeInHierarchy);
            yield return new WaitForSeconds(.1f);
        }

        label.gameObject.SetActive(false);
        image.enabled = true;

        yield return true;
    }

    IEnumerator closeImage(bool firstImage)
    {
        RawImage image = firstImage ? img1 : img2;
        SuperTextMesh label = firstImage ? img1Loading : img2Loading;
        label.text = "DUMPING MEMORY...";

        for (int i = 0; i < 7; i++)
        {
            label.gameObject.SetActive(!label.gameObject.activeInHierarchy);
            yield return new WaitForSeconds(.1f);
        }

        label.gameObject.SetActive(false);
        image.enabled = false;

        yield return true;
    }

    /// <summary>
    /// Alternate intro sequence: it runs topText, types the title through typeText, then switches
    /// to the full-width layout.
    /// </summary>
    IEnumerator initializeScreen()
    {


        yield return StartCoroutine(topText());

        yield return StartCoroutine(typeText(tTitle, "OPERATION: " + title, .06f));

        yield return new WaitForSeconds(.5f);

        mainTextToFull();

        yield return true;
    }


    /// <summary>
    /// Appends one character per letterWait seconds by polling Time.time each frame. With clear
    /// false, the existing text is kept and a blank line is added first. For example, 20 letters at
    /// 0.05 s take at least 1 s.
    /// </summary>
    IEnumerator typeText(SuperTextMesh textMesh, string message, float letterWait = .05f, bool clear = true)
    {
        if(clear)
        {
            textMesh.text = "";
        }
        else
        {
            textMesh.text += "\n\n";
        }

        for(int i = 0; i < message.Length; i++)
        {
            textMesh.text += message[i];
            float time = Time.time;
            while(Time.time - time < letterWait)
            {
                yield return null;
            }
        }

        yield return true;
    }

    /// <summary>
    /// Types the message, then blinks a trailing underscore on and off every 0.2 s for as long as
    /// proceeded is false.
    /// </summary>
    IEnumerator proceedPrompt()
    {
        string msg = "Press to Proceed";
        yield return StartCoroutine(typeText(tPressSomething, msg));

        while(!proceeded)
        {
            float time = Time.time;
            tPressSomething.text = msg + "_";
            while (Time.time - time < .2f)
            {
                yield return null;
            }

            tPressSomething.text = msg;
            time = Time.time;
            while (Time.time - time < .2f)
            {
                yield return null;
            }

            yield return null;
        }

        yield return true;
    }

    void moveRect(RectTransform rt, Vector2 anc, float dur)
    {
        rt.DOAnchorPos(anc, dur);
    }

    public void setTitle(string title)
    {
        Debug.Log("setTitle");
        this.title = title;
    }

    /// <summary>
    /// Only the exact string "1" selects the first image; any other value selects the second.
    /// </summary>
    public void showImg(string which)
    {
        StartCoroutine(loadImage(which == "1"));
    }

    public void dumpImg(string which)
    {
        StartCoroutine(closeImage(which == "1"));
    }

    /// <summary>
    /// Full layout stores a right inset of 25 and moves both images below the text; half layout
    /// uses 555 and stacks the images on the right.
    /// </summary>
    public void mainTextToFull()
    {
        mainTextOffsetMin = new Vector2(25, 90);
        mainTextOffsetMax = new Vector2(-25, -230);

        setImagesBottom();
    }

    public void mainTextToHalf()
    {
        mainTextOffsetMin = new Vector2(25, 90);
        mainTextOffsetMax = new Vector2(-555, -230);

        setImagesRight();
    }

    public void setImagesBottom()
    {
        img1.rectTransform.DOAnchorPos(new Vector2(-298, -290), .4f);
        img2.rectTransform.DOAnchorPos(new Vector2(339, -300), .4f);
    }

    public void setImagesRight()
    {
        img1.rectTransform.DOAnchorPos(new Vector2(339, 290), .4f);
        img2.rectTransform.DOAnchorPos(new Vector2(339, -290), .4f);

    }
    /// <summary>
    /// Subscribes every text callback once and resolves the mission's passage; these must be in
    /// place before BeginBriefing runs.
    /// </summary>
    private void Start()
    {
        gm = FindObjectOfType<GameMaster>();
        tPressSomething.gameObject.SetActive(false);


        drawstring = new Drawstring();
        drawstring.RunCommandEvent += Drawstring_RunCommandEvent;
        tContent.OnCompleteEvent += TContent_OnCompleteEvent;
        tContent.OnPrintEvent += printEvent;
        tPressSomething.OnCompleteEvent += proceedPromptFinishedReading;
        proceedIcon.enabled = false;

        player = ReInput.players.GetPlayer(0);

        Mission mission = gm.CurrentMission();
        jumper.passage = story.Find(mission.BriefingPassageID);

        tOperationHeader.text = "";
        tTitle.text = mission.MissionName.ToUpper();
    }

   

    /// <summary>
    /// Runs for each printed character. If the emitter holds a different event, it switches to
    /// eRead and plays it. Otherwise it replays at most once per 0.05 s, so fast text does not
    /// retrigger the sound on every character.
    /// </summary>
    void printEvent()
    {
        if (fRead != null)
        {
            if (fRead.Event != eRead)
            {
                fRead.Event = eRead;
                fRead.Play(true);
            }
            else if (Time.time - timeLastReadout > .05f)
            {
                fRead.Play(false);
                timeLastReadout = Time.time;
            }
        }
       
    }

    /// <summary>
    /// Drawstring commands get no handling here: every command returns false.
    /// </summary>
    bool Drawstring_RunCommandEvent(string command, string[] args, Parser parser, Passage passage)
    {
        return false;
    }

    private void Update()
    {
        if (player.GetButtonDown("Accept"))
        {
            if(awaitingInput)
            {
                awaitInput();
            }
            else if(reading)
            {
                // While content is still typing, Accept finishes it at once and hides the proceed
                // icon.
                proceedIcon.enabled = false;
                tContent.SpeedRead();
            }
        }
    }
}
