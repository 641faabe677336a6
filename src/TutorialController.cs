/*
 * Runs in-game tutorials. MissionController objective updates choose a Tutorial and start
 * teachTutorial. That coroutine requests an intro dialogue, then for each lesson requests its
 * dialogue, shows the lesson panel with time frozen and waits for the lesson's control to be used,
 * then requests an outro and may raise CompletedTutorial. Dialogue waits end when
 * DialogueController.P1FinishedReadingTree calls finishedReadingTree. Update samples input each
 * frame and, once the response is seen, advances currLesson and calls nextLesson.
 */
using Fleece;
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Tutorial
{
    /// <summary>
    /// A value of 0 means no intro or outro dialogue, and that step is skipped.
    /// </summary>
    public int beginningDialogue;
    public int endingDialogue;
    public List<TutUnit> lessons;

    /// <summary>
    /// Only when this is true does finishing the tutorial raise CompletedTutorial.
    /// </summary>
    public bool autoAdvanceMission;
}

public class TutorialController : MonoBehaviour
{
    public delegate void TutSayer(Fleece.Passage passage);
    /// <summary>
    /// Raised with the Story passage for each intro, lesson and outro dialogue; the matching wait
    /// flag clears only when finishedReadingTree is called.
    /// </summary>
    public static event TutSayer TutorialDialogueRequest;

    public delegate void TutStatusUpdate();
    public delegate void TutControlUnlocker(TutControl c);
    public static event TutStatusUpdate StartedTutorial;
    public static event TutStatusUpdate CompletedTutorial;
    public static event TutControlUnlocker ControlUnlocked;

    public SuperTextMesh titleText;
    public SuperTextMesh descText;
    public SuperTextMesh readyText;
    public Story story;
    public GameObject tutRoot;

    public Tutorial tutorialCamera;
    public Tutorial tutorialVirtuoso;
    public Tutorial tutorialSimplified;
    public Tutorial tutorialNav;
    public Tutorial tutorialCombat;

    List<TutUnit> lessons;
    [SerializeField]
    TutControl currentControlToTeach;
    /// <summary>
    /// -1 means no lesson has started; teachTutorial resets it at the start of each tutorial.
    /// </summary>
    int currLesson = -1;
    Rewired.Player player;

    /// <summary>
    /// Per-frame input flags, set in getInput only while a lesson waits for a response and cleared
    /// otherwise.
    /// </summary>
    bool iRoll;
    bool iLook;
    bool iPitch;
    bool iYaw;
    bool iThrottleUp;
    bool iThrottleDown;
    bool iFire1;
    bool iFire2;
    bool iLockon;
    bool iMap;
    bool iPerspective;

    bool waitingForResponse;
    bool finishedCurrentTut;
    bool completedTut;
    float timeLessonDisplayed;
    bool waitingOnIntro;
    bool waitingOnOutro;
    bool waitingOnLessonText;
    GameMaster gm;
    /// <summary>
    /// Waits the optional delay, then steps through intro, lessons and outro. A lesson whose
    /// dialogueID is 0 completes its text wait at once, because nextLesson calls
    /// finishedReadingTree directly.
    /// </summary>
    IEnumerator teachTutorial(Tutorial tutorial, float wait = 0f)
    {
        yield return new WaitForSeconds(wait);
        waitingOnIntro = true;
        waitingOnOutro = false;
        currLesson = -1;
        lessons = tutorial.lessons;

        if(tutorial.beginningDialogue != 0)
        {
            if(TutorialDialogueRequest != null)
            {
                TutorialDialogueRequest(story.Find(tutorial.beginningDialogue));
            }

            Debug.Log("WaitingOnIntro");

            while (waitingOnIntro)
            {
                yield return null;
            }

            Debug.Log("Done WaitingOnIntro");
        }

        for (int i = 0; i < tutorial.lessons.Count; i++)
        {
            Debug.Log("i = " + i);
            // Set before nextLesson, because nextLesson may clear it straight away when the lesson
            // has no dialogue; setting it afterwards would hang the loop.
            waitingOnLessonText = true;
            currLesson = i;
            nextLesson();

            while (waitingOnLessonText)
            {
                yield return null;
            }

            // Time is frozen while the panel waits. receivedResponse measures with unscaledTime,
            // so its 5 s delay still runs.
            displayLesson();
            GameMaster.Instance.FreezeTime(true);

            // nextLesson clears this flag; Update calls nextLesson once receivedResponse succeeds.
            while (waitingForResponse)
            {
                yield return null;
            }

            GameMaster.Instance.FreezeTime(false);
            yield return null;
        }

        if(tutorial.endingDialogue != 0)
        {
            waitingOnOutro = true;
            waitingOnIntro = false;

            if (TutorialDialogueRequest != null)
            {
                TutorialDialogueRequest(story.Find(tutorial.endingDialogue));
            }

            while (waitingOnOutro)
            {
                yield return null;
            }
        }

        if(tutorial.autoAdvanceMission && CompletedTutorial != null)
        {
            CompletedTutorial();
        }

        yield return true;
    }

    /// <summary>
    /// Hides the panel and ready text, stops waiting for input and requests the current lesson's
    /// dialogue. When currLesson is past the list or the ID is 0, it acts as if reading had
    /// finished.
    /// </summary>
    void nextLesson()
    {
        Debug.Log("Next lesson...");
        readyText.gameObject.SetActive(false);
        tutRoot.SetActive(false);

        waitingForResponse = false;

        if (currLesson < lessons.Count && lessons[currLesson].dialogueID != 0)
        {
            if (TutorialDialogueRequest != null)
            {
                TutorialDialogueRequest(story.Find(lessons[currLesson].dialogueID));
            }
        }
        else
        {
            finishedReadingTree();
        }
    }

    /// <summary>
    /// Tells listeners which control is now unlocked, fills and shows the panel, and starts the
    /// response timer.
    /// </summary>
    void displayLesson()
    {
        if(ControlUnlocked != null)
        {
            ControlUnlocked(lessons[currLesson].controlToCheck);
        }

        tutRoot.SetActive(true);
        titleText.text = lessons[currLesson].title;
        descText.text = lessons[currLesson].desc;
        titleText.Rebuild();
        descText.Rebuild();
        timeLessonDisplayed = Time.unscaledTime;
        waitingForResponse = true;
    }

    /// <summary>
    /// Ignores input for 5 unscaled seconds after display, then shows the ready text once and
    /// returns the flag for the lesson's control. For example, with the panel shown at t=10, pitch
    /// input at t=12 is ignored but at t=15.1 it counts. A control with no case returns false.
    /// </summary>
    bool receivedResponse()
    {
        if(Time.unscaledTime - timeLessonDisplayed < 5f)
        {
            return false;
        }

        if (!readyText.gameObject.activeInHierarchy)
        {
            readyText.gameObject.SetActive(true);
            readyText.Rebuild();
        }

        if (currLesson >= lessons.Count)
        {
            return false;
        }

        bool response = false;
        switch (lessons[currLesson].controlToCheck)
        {
            case TutControl.pitch:
                response = iPitch;
                break;
            case TutControl.roll:
                response = iRoll;
                break;
            case TutControl.yaw:
                response = iYaw;
                break;
            case TutControl.throttleUp:
                response = iThrottleUp;
                break;
            case TutControl.throttleDown:
                response = iThrottleDown;
                break;
            case TutControl.lockon:
                response = iLockon;
                break;
            case TutControl.fire1:
                response = iFire1;
                break;
            case TutControl.fire2:
                response = iFire2;
                break;
            case TutControl.map:
                response = iMap;
                break;
            case TutControl.perspective:
                response = iPerspective;
                break;
            case TutControl.look:
                response = iLook;
                break;
        }

        return response;
    }

    void startTut()
    {
        StartCoroutine(teachTutorial(tutorialCamera));
    }

    /// <summary>
    /// Axes count when their magnitude exceeds 0.5, throttle by its sign, and look by either camera
    /// axis. Buttons count only on the frame they go down.
    /// </summary>
    void getInput()
    {
        if (player == null)
        {
            return;
        }

        if (waitingForResponse)
        {
            iPitch = Mathf.Abs(player.GetAxis("Pitch")) > .5f;
            iLook = Mathf.Abs(player.GetAxis("CamHori")) > .5f || Mathf.Abs(player.GetAxis("CamVert")) > .5f;
            iRoll = Mathf.Abs(player.GetAxis("Roll")) > .5f;
            iYaw = Mathf.Abs(player.GetAxis("Yaw")) > .5f;
            iThrottleUp = player.GetAxis("Throttle") > .5f;
            iThrottleDown = player.GetAxis("Throttle") < -.5f;
            iFire1 = player.GetButtonDown("Fire1");
            iFire2 = player.GetButtonDown("Fire2");
            iLockon = player.GetButtonDown("LockOn");
            iMap = player.GetButtonDown("ZoomCam");
            iPerspective = player.GetButtonDown("ToggleCam");
        }
        else
        {
            iPitch = iRoll = iYaw = iThrottleUp = iThrottleDown = iFire1 = iFire2 = iLockon = iMap = iPerspective = false;
        }
    }

    private void Start()
    {
        player = ReInput.players.GetPlayer(0);
        gm = FindObjectOfType<GameMaster>();
        tutRoot.SetActive(false);

        if(StartedTutorial != null)
        {
            StartedTutorial();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Once the response arrives, currLesson advances and nextLesson clears waitingForResponse,
        // which releases teachTutorial's wait.
        if(finishedCurrentTut)
        {
            return;
        }
        getInput();
        if (waitingForResponse)
        {
            // Mirrors the lesson's control into a serialized field so it appears in the Inspector.
            currentControlToTeach = lessons[currLesson].controlToCheck;
            if (receivedResponse())
            {
                currLesson++;
                nextLesson();
            }
        }
    }

    /// <summary>
    /// Paired with OnDisable, so a disabled controller neither starts tutorials nor reacts to
    /// finished dialogue.
    /// </summary>
    private void OnEnable()
    {
        MissionController.ObjectiveUpdate += MissionController_ObjectiveUpdate;
        DialogueController.P1FinishedReadingTree += finishedReadingTree;
    }

    /// <summary>
    /// Objective 0 starts the camera tutorial after 1 s through Invoke by method name, so renaming
    /// startTut breaks it. Objective 1 picks simplified or virtuoso by GameMaster.Novice[0].
    /// Objectives 2 and 3 start after 5 s and 1 s. Other IDs do nothing.
    /// </summary>
    private void MissionController_ObjectiveUpdate(int objectiveID, MissionObjective obj)
    {
        switch(objectiveID)
        {
            default:
                break;
            case 0:
                Invoke("startTut", 1f);
                break;
            case 1:
                StartCoroutine(teachTutorial(GameMaster.Novice[0] ? tutorialSimplified : tutorialVirtuoso));
                break;
            case 2:
                StartCoroutine(teachTutorial(tutorialNav, 5f));
                break;
            case 3:
                StartCoroutine(teachTutorial(tutorialCombat, 1f));
                break;
        }
    }

    /// <summary>
    /// One callback clears every wait flag that is set, so whichever step of teachTutorial is
    /// waiting continues.
    /// </summary>
    void finishedReadingTree()
    {
        Debug.Log("Received finished reading");
        if (waitingOnIntro)
        {
            waitingOnIntro = false;
        }

        if(waitingOnOutro)
        {
            waitingOnOutro = false;
        }

        if(waitingOnLessonText)
        {
            waitingOnLessonText = false;
        }
    }

    private void OnDisable()
    {
        MissionController.ObjectiveUpdate -= MissionController_ObjectiveUpdate;
        DialogueController.P1FinishedReadingTree -= finishedReadingTree;
    }
}
