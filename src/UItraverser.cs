/*
 * Moves a single selection through UIControlItem neighbours from Rewired input and reports it.
 * Traverse reads input, navigates, and handles accept and decline, raising Traversed,
 * AcceptedOrDeclined and Exited and playing Unity audio clips and FMOD events. init must run
 * before Traverse, because it fills the player list, sets current, and creates or picks the
 * selector transform that follows the selection. SetActive resets state and selects
 * controls[initCurrent]. Update calls Traverse itself only when updateSelf is set; otherwise an
 * owner such as UIMultitraverser drives it.
 */
using UnityEngine;
using System.Collections.Generic;
using Rewired;
using FMODUnity;

public class UITraverser : Traverser{

    public delegate void AcceptDeclineHandler(UITraverser u, bool accepted, UIControlItem current);
    public delegate void TraverseHandler(UITraverser u, UIControlItem current);
    public delegate void Exiter(UITraverser u);
    public event TraverseHandler Traversed;
    public event AcceptDeclineHandler AcceptedOrDeclined;
    public event Exiter Exited;
    public int MenuID;

    public int InitCurrentTo
    {
        get { return initCurrent; }
        set { initCurrent = value; }
    }

    public int ID;
    public GameObject selectorPrefab;
    public GameObject bespokeSelector;

    public AudioSource audiosource;
    public AudioClip aTraverse;
    public AudioClip aConfirm;
    public AudioClip aDeny;
    [SerializeField] StudioEventEmitter fAudio;
    [SerializeField] [EventRef] string eTraverse;
    [SerializeField] [EventRef] string eConfirm;
    [SerializeField] [EventRef] string eDeny;

    [SerializeField] UIControlItem[] controls;
    [SerializeField] UIControlItem exit;
    UIControlItem current = null;
    
    [SerializeField] bool updateSelf = false;
    public bool Accepted
    {
        get { return alreadyAccepted; }
    }
    [SerializeField] bool allowOtherPlayerInput = false;
    [SerializeField] int initCurrent = 0;
    bool firstAdvance = true;
    bool firstInit = true;
    bool firstEnable = true;
    [SerializeField] float timeBeforeFirstAcceptAllowed = 0.0f;
    public UIControlItem[] Controls
    {
        get { return controls; }
        set { controls = value; }
    }
    public bool UpdateSelf
    {
        get { return updateSelf; }
        set { updateSelf = value; }
    }
    
    public Transform Selector
    {
        get { return selector; }
    }

    public UIControlItem ExitControl
    {
        get { return exit; }
        set { exit = value; }
    }

    Transform selector = null;
    List<Player> players;
    Vector2 inV;
    bool accept = false;
    bool decline = false;
    float lastAdvance = 0.0f;
	
    bool alreadyAccepted = false;
    float timeActive;
    float timeActivated;

    void autoAssignDir(Dir dir)
    {
    }    

    void  advance(Dir d)
    {        
        // Navigation is ignored for timeBeforeFirstAcceptAllowed seconds after activation,
        // measured on scaled time; the initial selection (Dir.none) always goes through.
        if (d != Dir.none && Time.time - timeActivated < timeBeforeFirstAcceptAllowed)
            return;
        
        UIControlItem c = null;
                
        if(current == null)
        {
            current = controls[initCurrent];
        }            
         // Dir.none always jumps back to controls[initCurrent]; a null neighbour from GetAdjacent
         // leaves the selection, sound and events unchanged.
         if (d != Dir.none)
             c = current.GetAdjacent(d);
         else
             c = controls[initCurrent];
            


        if (c != null)
        {
            firstAdvance = false;
            // Real time is used so that navigate's repeat delay still works when Time.timeScale is
            // 0.
            lastAdvance = Time.realtimeSinceStartup;
            current = c;

            // Traversed also fires for the initial selection made in SetActive, so responders
            // style the starting item.
            if (Traversed != null)
                Traversed(this, current);

            if (audiosource && aTraverse)
            {
                audiosource.clip = aTraverse;
                audiosource.Play();
            }
            playSound(eTraverse);
        }
    }

    public override void SetActive(bool b)
    {
        base.SetActive(b);
        // Pending presses and the accepted state are cleared so nothing from a previous activation
        // carries over.
        accept = decline = alreadyAccepted = false;
        timeActive = 0.0f;
        // timeActivated is scaled time, checked by advance and tryAccept; timeActive is reset for
        // the 0.1 s gate in Traverse.
        timeActivated = Time.time;


        firstAdvance = true;
        if (b)
        {
            // init runs before advance because advance reads controls and current.
            init();            
            advance(Dir.none);            
        }
        if (selector)
            selector.gameObject.SetActive(b);
    }

    void playSound(string e)
    {
        if(fAudio)
        {
            // A single emitter serves all three sounds; its event is swapped before each Play.
            fAudio.Event = e;
            fAudio.Play(true);
        }
    }

    /// <summary>
    /// An accept goes through only when pressed this frame, the activation delay has passed and
    /// current allows pressing. It sets alreadyAccepted, which stops navigation and further accepts
    /// until a decline or SetActive.
    /// </summary>
    void tryAccept()
    {
        if (Time.time - timeActivated < timeBeforeFirstAcceptAllowed)
            return;

        if (!accept || !current.AllowPress)
            return;
        
        alreadyAccepted = true;
        if (AcceptedOrDeclined != null)            
            AcceptedOrDeclined(this, true, current);
        
        if (audiosource && aConfirm)
        {
            audiosource.clip = aConfirm;
            audiosource.Play();
        }
        playSound(eConfirm);

        // Exit is matched by reference and is raised after AcceptedOrDeclined has reported the
        // accept.
        if(current == exit)
        {
            if (Exited != null)
                Exited(this);
        }

        accept = false;
    }

    /// <summary>
    /// Declines are handled whether or not an accept happened; clearing alreadyAccepted lets
    /// Traverse resume navigation.
    /// </summary>
    void tryDecline()
    {
        if (!decline)
            return;
        alreadyAccepted = false;
        if (AcceptedOrDeclined != null)
            AcceptedOrDeclined(this, false, current);
        
        if (audiosource && aDeny)
        {
            audiosource.clip = aDeny;
            audiosource.Play();
        }
        playSound(eDeny);
    }

    void navigate()
    {        
        Dir d = Dir.none;

        // Dead zone is 0.4 and horizontal wins over vertical, so an input of (0.5, 0.9) moves
        // right.
        if (inV.x > 0.4)
            d = Dir.right;
        else if (inV.x < -0.4)
            d = Dir.left;
        else if (inV.y < -0.4)
            d = Dir.down;
        else if (inV.y > 0.4)
            d = Dir.up;
        

        // Holding a direction repeats a move at most every 0.2 s of real time.
        if (d != Dir.none)
            if (Time.realtimeSinceStartup - lastAdvance > 0.2f)
                advance(d);
    }

    void getInput()
    {
        // With allowOtherPlayerInput every player is read and their input is combined, so an idle
        // player does not hide another player's move or press.
        inV = Vector2.zero;
        accept = decline = false;
        for(int i = 0; i < players.Count; i++)
        {
            if(i == ID || allowOtherPlayerInput)
            {
                inV += new Vector2(players[i].GetAxisRaw("Hori"), players[i].GetAxisRaw("Vert"));
                accept |= players[i].GetButtonDown("Accept");
                decline |= players[i].GetButtonDown("Decline");
            }
        }
    }
    

    public void Traverse()
    {
        if (!active)
            return;
        getInput();
        if (!alreadyAccepted)
        {
            navigate();
            // An accept press in the first 0.1 s of unscaled active time is ignored.
            if (timeActive > 0.1f)
                tryAccept();
        }
        tryDecline();
        // The selector is moved onto the current item every frame.
        if (selector)
            selector.position = current.transform.position;
        
    }
    public void init()
    {
        alreadyAccepted = false;
        players = new List<Player>();
        // Takes Rewired players 0 and 1, and up to this traverser's ID, so this assumes at least
        // that many players are set up.
        for (int i = 0; i < Mathf.Max(2, ID + 1); i++)
        {
            players.Add(ReInput.players.GetPlayer(i));
        }
        
        // Re-running init discards the previous selection and returns to controls[initCurrent].
        current = controls[initCurrent];                        
        
        // The selector is created only once; a prefab instance takes precedence over
        // bespokeSelector.
        if(!selector)
        {
            if(selectorPrefab)
                selector = Instantiate(selectorPrefab, Vector3.zero, Quaternion.identity).transform;
            else if(bespokeSelector)                           
                selector = bespokeSelector.transform;
            
            if (selector)
                selector.position = current.transform.position;            
        }
        // Zero lets the first held direction move at once.
        lastAdvance = 0.0f;
    }

    protected virtual void OnEnable()
    {
        // The first enable skips init because Start performs it; later re-enables re-initialise
        // when self-updating.
        if (updateSelf && !firstEnable)
            init();
        // Zero makes the delays in advance and tryAccept count from the start of scaled time until
        // SetActive runs again.
        timeActivated = 0.0f;
        accept = decline = false;
        firstEnable = false;
    }

    private void OnDisable()
    {
        accept = decline = false;
    }

    void Start()
    {
        if (updateSelf)
            init();
    }

    protected virtual void Update()
    {
        if(updateSelf)
            Traverse();
        // timeActive grows on unscaled time and only while active.
        if(active)
            timeActive += Time.unscaledDeltaTime;
    }
}
