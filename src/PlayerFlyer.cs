/*
 * Runs a player-controlled ship. Each frame, Update reads Rewired input through getInput and
 * passes it to the SixDOFFlyer. It then applies depth damage, fires the loadout's primary and
 * secondary shooters at the visualizer's locked target, checks the map bounds and runs scrape
 * effects. LateUpdate steers the flyer and charges scrape damage. Static events tell other systems
 * about pauses, shots, hits, waypoints and stealth failures, while the handlers added in OnEnable
 * bring in tutorial locks, pause state, breaches and mission updates. Flight and fire input move
 * the ship only after the first mission objective update sets receivedFirstUpdate.
 */
using UnityEngine;
using Rewired;
using DG.Tweening;

public class PlayerFlyer : EnemyBase {

    public delegate void PauseRequester(int id);
    /// <summary>
    /// Raised with this ship's playerID when Pause is pressed while alive; the pause state itself
    /// comes back through GameMaster.Paused into GM_Paused.
    /// </summary>
    public static event PauseRequester Paused;

    public delegate void SurfaceBreacher(int id, bool aboveWater);
    /// <summary>
    /// Raised with the new state each time PlayerFlyer_Breached flips aboveWater.
    /// </summary>
    public event SurfaceBreacher breachedSurface;
    public event SurfaceBreacher BreachedSurface;

    public delegate void ShooterCycler();
    public event ShooterCycler CycleShooters;

    public delegate void PlayerShooter(int id);
    /// <summary>
    /// Raised once for each frame in which Fire1 or Fire2 went down, unless firing is
    /// tutorial-locked.
    /// </summary>
    public static event PlayerShooter FiredWeapon;

    public delegate void StealthDetector(int id);
    /// <summary>
    /// Raised at most once per objective: OnTriggerEnter sets coverBlown before raising it, and
    /// only an objective update clears it.
    /// </summary>
    public static event StealthDetector CoverBlown;
    /// <summary>
    /// Raised on every frame the "Specimen" object is more than 1750 units away, not once per
    /// departure.
    /// </summary>
    public static event StealthDetector TooFarFromEscortTarget;

    public delegate void WaypointToucher(int id);
    public static event WaypointToucher ArrivedAtWaypoint;

    public delegate void ControlsToggler(int id);
    /// <summary>
    /// Static, so every PlayerFlyer receives every press; switchControlScheme filters on the id.
    /// </summary>
    public static event ControlsToggler ToggleControls;

    public delegate void PlayerHitNotif(int id, int currHP);
    /// <summary>
    /// Carries the HP left after a hit; Me_onDestroyed1 also raises it on destruction.
    /// </summary>
    public static event PlayerHitNotif Hit;

    /// <summary>
    /// Setting this moves the lockedOn handler from the old visualizer to the new one; while
    /// disabled, OnEnable subscribes it instead.
    /// </summary>
    public IndicatorVisualizer Visualizer {
        get {
            return visualizer;
        }
        set {
            if (visualizer) {
                visualizer.lockedOn -= Locker_lockedOn;
            }
            visualizer = value;
            if (visualizer && isActiveAndEnabled) {
                visualizer.lockedOn += Locker_lockedOn;
            }
        }
    }

    public int PlayerID {
        get {
            return playerID;
        }
        // Re-fetches the Rewired player so input follows the new id; Awake fetches only while
        // player is still null.
        set {
            playerID = value;
            player = ReInput.players.GetPlayer(playerID);
        }
    }

    [SerializeField]
    private IndicatorVisualizer visualizer;
    [SerializeField]
    private int playerID;
    private Player player;
    [SerializeField]
    private PlayerCam pCam;
    [SerializeField]
    private FMODUnity.StudioEventEmitter fAudioAirLoop;
    [SerializeField]
    private FMODUnity.StudioEventEmitter fScrapeLoop;
    [SerializeField]
    private FMODUnity.StudioEventEmitter fHullHit;
    [SerializeField]
    private FMODUnity.StudioEventEmitter fAudioWaterLoop;

    public SonarCam sonar;
    public ParticleSystem breachFX;

    /// <summary>
    /// While true, the pitch axis is negated in getInput.
    /// </summary>
    private bool invertY = true;
    /// <summary>
    /// Gate for the single boost. It is cleared only on surfacing in PlayerFlyer_Breached, and set
    /// again when the boost fires or the ship dives, so one boost is available per surfacing and
    /// none before the first.
    /// </summary>
    private bool usedBoost = true;


    [SerializeField]
    private Transform camTrans;

    [SerializeField]
    private Transform thirdPersonDisplay;

    [SerializeField]
    private Camera cam;

    [SerializeField]
    private SixDOFFlyer flyer;

    public AudioSource aSWater;
    public AudioSource aSScrape;

    public ParticleSystem fxScrape;

    public DisplayRoot displayRoot;

    public int PrimaryShooter {
        get {
            return primaryShooter;
        }
    }

    public int SecondaryShooter {
        get {
            return secondaryShooter;
        }
    }

    public bool ReceivedFirstUpdate {
        get {
            return receivedFirstUpdate;
        }
    }

    public float TimeAwoken {
        get {
            return timeAwoken;
        }
    }

    public Camera Cam {
        get {
            return cam;
        }
    }

    public float Pitch {
        get {
            return pitch;
        }
    }

    public float Yaw {
        get {
            return yaw;
        }
    }

    public float Roll {
        get {
            return roll;
        }
    }

    public float Throttle {
        get {
            return throttle;
        }
    }

    public float TimeLastBoosted {
        get {
            return timeLastBoosted;
        }
    }

    public Vector2 Look {
        get {
            return look;
        }
    }

    public Vector3 LastPos {
        get {
            return lastPos;
        }
    }

    public bool ZoomCamDown {
        get {
            return zoomCamDown;
        }
    }

    public bool Fire1 {
        get {
            return fire1;
        }
    }

    public bool Fire1Hold {
        get {
            return fire1Hold;
        }
    }

    public bool Fire2 {
        get {
            return fire2;
        }
    }

    public bool Fire2Hold {
        get {
            return fire2Hold;
        }
    }

    public bool SonarB {
        get {
            return sonarB;
        }
    }

    /// <summary>
    /// Written at the end of each LateUpdate, so during Update it holds the previous frame's
    /// position.
    /// </summary>
    Vector3 lastPos = Vector3.zero;

    /// <summary>
    /// Pushes the stats to the display, the Destructible's damage modifier and the flyer (scale 1).
    /// shipStats is also read by LateUpdate for the scrape penalty interval, so this must run
    /// before scraping is checked.
    /// </summary>
    public void ApplyStats(ShipStats stats) {
        displayRoot.SetShip(this);
        displayRoot.SetDisplay(stats.Display);
        displayRoot.SetSounds(stats);
        this.shipStats = stats;
        me.DamageModifier = stats.DamageModifier;
        flyer.ApplyStats(stats, 1f);
    }


    /// <summary>
    /// Slot 0 becomes the primary weapon on fire button 0, and slot 1 the secondary on fire button
    /// 1, with its capacity set to the loadout ammo; further slots are ignored. WeaponID is used
    /// directly as an index into shooters, so a loadout {3, 1} gives primaryShooter 3 and
    /// secondaryShooter 1.
    /// </summary>
    public void ApplyLoadout(Loadout l) {
        for (int i = 0; i < l.Weapons.Length; i++) {
            LoadoutItem wep = l.Weapons[i];
            switch (i) {
                case 0:
                    primaryShooter = wep.WeaponID;
                    shooters[primaryShooter].Ammo = wep.Ammo;
                    shooters[primaryShooter].SetFireButton(0);
                    // Projectile layer 10 for player 0 and 11 otherwise, the same values
                    // PlayerSpawner passes to SetWeaponLayer.
                    shooters[primaryShooter].layer = playerID == 0 ? 10 : 11;
                    break;
                case 1:
                    secondaryShooter = wep.WeaponID;
                    shooters[secondaryShooter].Ammo = wep.Ammo;
                    shooters[secondaryShooter].Capacity = wep.Ammo;
                    shooters[secondaryShooter].SetFireButton(1);
                    shooters[secondaryShooter].layer = playerID == 0 ? 10 : 11;

                    break;
                default:
                    break;
            }
        }
    }

    Vector2 look = Vector2.zero;
    float throttle = 0;

    float throttlePad = 0;
    float pitch = 0;
    float yaw = 0;
    float roll = 0;
    float toggleControls = 0;

    float timeLastBoosted = 0;
    /// <summary>
    /// Infinity until Awake stamps Time.time, so elapsed-time checks against it stay negative
    /// before waking.
    /// </summary>
    float timeAwoken = Mathf.Infinity;

    bool boosting = false;
    bool fire1 = false;
    bool fire1Hold = false;
    bool fire2 = false;
    bool fire2Hold = false;
    bool lockHeading = false;
    bool zoomCamDown = false;
    [SerializeField, FMODUnity.EventRef]
    private string aEngine;
    [SerializeField, FMODUnity.EventRef]
    private string aJump;

    /// <summary>
    /// Tutorial locks, all set by TutorialController_StartedTutorial and cleared one by one by
    /// ControlUnlocked. While a lock is set, getInput keeps the last value of that axis or button.
    /// </summary>
    private bool throttleLocked = false;
    private bool pitchLocked = false;
    private bool rollLocked = false;
    private bool yawLocked = false;
    private bool fireLocked = false;
    private bool lockLocked = false;

    bool boost = false;
    bool sonarB = false;

    bool camFirstPerson = false;

    /// <summary>
    /// Passed to the flyer every input frame. It also guards PlayerFlyer_Breached, so repeated
    /// breaches in the same direction change nothing.
    /// </summary>
    bool aboveWater = false;
    /// <summary>
    /// Set on destruction; blocks pause requests and camera toggles.
    /// </summary>
    bool dead = false;

    /// <summary>
    /// Set by the first mission objective update. Until then flight input, boosting and the
    /// out-of-bounds destroy are all off.
    /// </summary>
    bool receivedFirstUpdate = false;

    [SerializeField]
    private FMODUnity.StudioEventEmitter fDepthCrackle;

    [SerializeField]
    private FMODUnity.StudioEventEmitter fDepthWarning;

    public AudioClip aCToSurface;
    public AudioClip aCToUnder;

    bool paused = false;


    /// <summary>
    /// Reads one frame of input in stages. Pause is checked first (only when alive), and while
    /// paused nothing else is read. Camera and control-scheme toggles work before the first
    /// objective update, but flight and fire input only after it. On the last level nothing at all
    /// is read until that update.
    /// </summary>
    private void getInput() {
        if (player == null) {
            return;
        }
        else if (GameMaster.Instance.LastLevel && !receivedFirstUpdate) {
            return;
        }

        if (player.GetButtonDown("Pause") && !dead) {
            Paused?.Invoke(playerID);
        }

        if (paused) {
            return;
        }

        // Eases look toward the stick at rate 8 per second; at 60 fps each frame closes about 13%
        // of the remaining gap.
        look = Vector2.Lerp(look, new Vector2(player.GetAxis("CamHori"), player.GetAxis("CamVert")), Time.deltaTime * 8);

        // Holding ZoomCam drives sonar zoom; its down edge is kept separately in zoomCamDown.
        sonarB = player.GetButton("ZoomCam");
        sonar.Zooming = sonarB;

        zoomCamDown = player.GetButtonDown("ZoomCam");

        if (player.GetButtonDown("ToggleCam") && !dead) {
            toggleCamMode();
        }

        if (player.GetButtonDown("ToggleControls")) {
            Debug.Log(playerID + " pressed toggle");
            ToggleControls?.Invoke(playerID);
        }

        if (!receivedFirstUpdate) {
            return;
        }

        if (!throttleLocked) {
            throttle = player.GetAxis("Throttle");
        }

        if (!pitchLocked) {
            // Clamped to [-1, 1] and then negated under invertY, so a stick value of 0.6 gives a
            // pitch of -0.6.
            pitch = Mathf.Clamp(player.GetAxis("Pitch"), -1, 1) * (invertY ? -1 : 1);
        }

        if (!yawLocked) {
            yaw = Mathf.Clamp(player.GetAxis("Yaw"), -1, 1);
        }

        if (!rollLocked) {
            roll = Mathf.Clamp(player.GetAxis("Roll"), -1, 1);
        }

        if (!fireLocked) {
            fire1 = player.GetButtonDown("Fire1");
            fire1Hold = player.GetButton("Fire1");

            fire2 = player.GetButtonDown("Fire2");
            fire2Hold = player.GetButton("Fire2");

            if (fire1 || fire2) {
                FiredWeapon?.Invoke(playerID);
            }
        }

        if (!throttleLocked) {
            // Boost reuses the Throttle action's down edge; Update honours it only once per
            // surfacing, through usedBoost.
            boost = player.GetButtonDown("Throttle");
        }

        // Sent every input frame, including locked axes with their held values.
        flyer.SetInput(throttle, throttlePad, pitch, yaw, roll, boosting, aboveWater);
    }

    /// <summary>
    /// Flips PlayerCam's mode and shows the third-person display only in third-person.
    /// </summary>
    private void toggleCamMode() {
        Debug.Log("togglingCamMode");
        camFirstPerson = !camFirstPerson;
        pCam.ToggleCamMode(camFirstPerson);
        thirdPersonDisplay.gameObject.SetActive(!camFirstPerson);
    }


    private void checkSurfaceChange() {
        Transform checkT = dead ? this.transform : camTrans;
        if (checkT.position.y > 2) {
            if (!aboveWater) {
                aboveWater = true;
                breachedSurface?.Invoke(playerID, aboveWater);
                flyer.AddInertia(transform.forward * 1200 * throttle * Vector3.Dot(transform.forward, Vector3.up));
                breachFX.Play();
            }
        } else if (checkT.position.y < 0 && aboveWater) {
            aboveWater = false;
            breachedSurface?.Invoke(playerID, aboveWater);
            fAudioAirLoop.Stop();
            breachFX.Play();
            flyer.Stall();
            flyer.AddInertia(Vector3.down * 100 * Vector3.Dot(transform.forward, Vector3.up));
        }
    }

    /// <summary>
    /// Every instance hears the static ToggleControls, so the id check keeps one press from
    /// switching both players' schemes in co-op.
    /// </summary>
    private void switchControlScheme(int id) {
        if (id == playerID) {
            flyer.Novice = !flyer.Novice;
            Debug.Log("Switching Controls");
        }
    }

    /// <summary>
    /// Returns the view to third-person on death; dead then blocks the toggle from switching back.
    /// </summary>
    private void Me_onDestroyed(Destructible d, int lastHit) {
        dead = true;
        Debug.Log("You're dead");

        if (camFirstPerson) {
            toggleCamMode();
        }
    }

    private void cycleShooters() {
        primaryShooter = (primaryShooter + 1) % shooters.Length;
        secondaryShooter = (secondaryShooter + 1) % shooters.Length;
        CycleShooters?.Invoke();
    }


    /// <summary>
    /// Starts the FMOD loop only if it is not already playing, so repeated calls don't restart it.
    /// </summary>
    protected override void playDepthFX() {
        if (fDepthCrackle.IsPlaying()) {
            return;
        }

        fDepthCrackle.Play();
    }

    protected override void playDepthWarningFX() {
        if (fDepthWarning.IsPlaying()) {
            return;
        }

        fDepthWarning.Play();
    }

    protected override void stopDepthFX() {
        if (fDepthWarning.IsPlaying()) {
            fDepthWarning.Stop();
        }

        if (fDepthCrackle.IsPlaying()) {
            fDepthCrackle.Stop();
        }
    }

    /// <summary>
    /// Points both shooters at the newly locked Destructible, or clears both on null; Update also
    /// rewrites these targets each frame from LockedD and InLockRange.
    /// </summary>
    private void Locker_lockedOn(Destructible d) {
        shooters[primaryShooter].target = shooters[secondaryShooter].target = d ? d.Trans : null;
    }

    /// <summary>
    /// Plays the surfacing or diving clip on every call, but changes state only when the direction
    /// differs from aboveWater.
    /// </summary>
    private void PlayerFlyer_Breached(bool toSurface) {
        aSWater.clip = (toSurface ? aCToSurface : aCToUnder);
        aSWater.Play();

        if (toSurface) {
            if (!aboveWater) {
                aboveWater = true;
                usedBoost = false;
                breachedSurface?.Invoke(playerID, aboveWater);


                float dot = Vector3.Dot(transform.forward, Vector3.up);
                // Consts.Remap takes the 0..1 upward dot onto 50..500, scaled by throttle, so a
                // steeper climb out of the water gets a larger push.
                flyer.AddInertia(transform.forward * Consts.Remap(dot, 0, 1, 50, 500) * throttle);
                displayRoot.PlayBoost();
                fAudioAirLoop.Play();
                fAudioWaterLoop.Stop();

            }
        }
        else if (aboveWater) {

            // Diving re-arms usedBoost, so no boost is available underwater. It then stalls the
            // flyer and adds a downward push scaled by the upward dot.
            usedBoost = true;
            aboveWater = false;
            breachedSurface?.Invoke(playerID, aboveWater);
            breachFX.Play();

            fAudioAirLoop.Stop();
            fAudioWaterLoop.Play();
            flyer.Stall();
            flyer.AddInertia(Vector3.down * 100 * Vector3.Dot(transform.forward, Vector3.up));
        }
    }


    /// <summary>
    /// Each subscription here has a matching removal in OnDisable, so a disabled ship stops
    /// reacting to static game events.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();
        if (visualizer) {
            visualizer.lockedOn += Locker_lockedOn;
        }
        ToggleControls += switchControlScheme;
        me.onDestroyed += Me_onDestroyed;
        Breached += PlayerFlyer_Breached;
        MissionController.ObjectiveUpdate += MissionController_ObjectiveUpdate;
        MissionController.MissionComplete += MissionController_MissionComplete;
        GameMaster.Paused += GM_Paused;
        TutorialController.StartedTutorial += TutorialController_StartedTutorial;
        TutorialController.ControlUnlocked += TutorialController_ControlUnlocked;
    }


    /// <summary>
    /// Unlocks one control per tutorial step; both throttle directions share one lock, and both
    /// fire buttons share another.
    /// </summary>
    private void TutorialController_ControlUnlocked(TutControl c) {
        switch (c) {
            case TutControl.pitch:
                pitchLocked = false;
                break;
            case TutControl.yaw:
                yawLocked = false;
                break;
            case TutControl.roll:
                rollLocked = false;
                break;
            case TutControl.throttleUp:
            case TutControl.throttleDown:
                throttleLocked = false;
                break;
            case TutControl.lockon:
                lockLocked = false;
                break;
            case TutControl.fire1:
            case TutControl.fire2:
                fireLocked = false;
                break;
        }
    }

    private void TutorialController_StartedTutorial() {
        Debug.Log("Locking all controls for the tutorial");
        throttleLocked = pitchLocked = yawLocked = rollLocked = fireLocked = lockLocked = true;
    }

    /// <summary>
    /// Any objective update, not only the first, resets coverBlown, so stealth detection can fire
    /// again for the new objective.
    /// </summary>
    private void MissionController_ObjectiveUpdate(int objectiveID, MissionObjective obj) {
        receivedFirstUpdate = true;
        coverBlown = false;
    }

    protected override void OnDisable() {
        base.OnDisable();
        ToggleControls -= switchControlScheme;
        me.onDestroyed -= Me_onDestroyed;
        if (visualizer) {
            visualizer.lockedOn -= Locker_lockedOn;
        }

        Breached -= PlayerFlyer_Breached;
        MissionController.ObjectiveUpdate -= MissionController_ObjectiveUpdate;
        MissionController.MissionComplete -= MissionController_MissionComplete;
        GameMaster.Paused -= GM_Paused;
        TutorialController.StartedTutorial -= TutorialController_StartedTutorial;
        TutorialController.ControlUnlocked -= TutorialController_ControlUnlocked;
    }

    private void GM_Paused(bool p) {
        paused = p;
    }

    /// <summary>
    /// Found by name once in Awake; if no object named Specimen exists, Update skips the
    /// escort-distance check.
    /// </summary>
    GameObject whaleTarget;


    /// <summary>
    /// Runs during Instantiate, before PlayerSpawner sets PlayerID, so the player fetched here uses
    /// the serialized id until the PlayerID setter replaces it.
    /// </summary>
    void Awake() {
        timeAwoken = Time.time;
        if (player == null) {
            player = ReInput.players.GetPlayer(playerID);
        }
        me.onHit += Me_onHit;
        me.onDestroyed += Me_onDestroyed1;
        flyer.Novice = GameMaster.Novice[playerID];
        whaleTarget = GameObject.Find("Specimen");
    }

    private void Me_onHit(int lastHit) {
        Hit?.Invoke(PlayerID, me.HP);
        // Obstacle hits, including LateUpdate's scrape penalty, skip the hull-hit sound, so it
        // does not repeat on every penalty tick.
        if (lastHit != LayerMask.NameToLayer("Obstacles")) {
            fHullHit.Play();
        }
    }

    private void Me_onDestroyed1(Destructible d, int lastHitLayer) {
        Hit?.Invoke(PlayerID, d.HP);
    }

    /// <summary>
    /// On the last level the Destructible stays enabled after completion; on other levels it is
    /// disabled.
    /// </summary>
    private void MissionController_MissionComplete(bool succeeded) {
        missionComplete = true;
        if (GameMaster.Instance.LastLevel) {
            return;
        }

        me.enabled = false;
    }

    // Update is called once per frame
    void Update() {

        // Input is read first, so the boost and fire flags below belong to this frame.
        getInput();
        if (Trans) {
            // Positive below WaterSurfacePoint; computed before appyDepthDamage and
            // displayBreachFX run.
            depth = WaterSurfacePoint - Trans.position.y;

        }
        appyDepthDamage();
        displayBreachFX();


        // An 1850-unit impulse along forward, tilted 10 degrees about the ship's right axis,
        // allowed once until the next surfacing.
        if (boost && !usedBoost && receivedFirstUpdate) {
            usedBoost = true;
            displayRoot.PlayBoost();
            timeLastBoosted = Time.time;
            flyer.AddInertia(Quaternion.AngleAxis(-10, Trans.right) * transform.forward * 1850);
        }

        if (shooters != null) {
            if (fire1) {
                shooters[primaryShooter].Shoot();
            }
            if (fire2) {
                shooters[secondaryShooter].Shoot();
            }
        }

        // Targets follow the visualizer's lock only while InLockRange; out of range they are
        // cleared even when something is locked.
        if (shooters[primaryShooter] && visualizer) {
            if (visualizer.LockedD && visualizer.InLockRange) {
                shooters[primaryShooter].target = visualizer.LockedD.transform;
            } else {
                shooters[primaryShooter].target = null;
            }
        }

        if (shooters[secondaryShooter] && visualizer) {
            if (visualizer.LockedD && visualizer.InLockRange) {
                shooters[secondaryShooter].target = visualizer.LockedD.transform;
            } else {
                shooters[secondaryShooter].target = null;
            }
        }

        // The tutorial clamps the ship inside ±24000; elsewhere leaving ±25000 destroys it, once
        // the first objective update has come.
        if (Application.loadedLevel == GameMaster.Instance.TutorialSceneIndex) {
            Trans.position = new Vector3(Mathf.Clamp(Trans.position.x, -24000, 24000), Trans.position.y, Mathf.Clamp(Trans.position.z, -24000, 24000));
        }
        else if ((Mathf.Abs(transform.position.x) > 25000 || Mathf.Abs(transform.position.z) > 25000) && receivedFirstUpdate) {
            me.Destroyed(true);
        }

        // Clears jamming once the jamming collider's object has gone inactive, a case the
        // trigger-exit handler does not cover.
        if (jammerJammingMe != null && !jammerJammingMe.gameObject.activeInHierarchy) {
            jammed = false;
            jammerJammingMe = null;
        }

        if (whaleTarget) {
            if (Mathf.Abs((whaleTarget.transform.position - Trans.position).magnitude) > 1750) {
                TooFarFromEscortTarget?.Invoke(playerID);
            }
        }

        // Fly runs after input and boost impulses are applied for this frame; Steer follows in
        // LateUpdate.
        flyer.Fly();

        // After mission completion the scrape sound is stopped and scrape effects are no longer
        // updated.
        if (missionComplete) {
            if (fScrapeLoop.IsPlaying()) {
                fScrapeLoop.Stop();
            }
            return;
        }

        if (flyer.Scraping) {
            if (!fxScrape.isPlaying) {
                fxScrape.Play();
            }

            if (!fScrapeLoop.IsPlaying()) {
                fScrapeLoop.Play();
            }

            // Keeps the spark effect on the flyer's current contact point.
            fxScrape.transform.position = flyer.ScrapePoint;
        }
        else {
            if (fScrapeLoop.IsPlaying()) {
                fScrapeLoop.Stop();
            }

            if (fxScrape.isPlaying) {
                fxScrape.Stop();
            }
        }
    }

    private void FixedUpdate() {

    }

    bool wasScraping = false;

    float timeLastScraped = 0;

    /// <summary>
    /// Steers after all Update work. While scraping, it charges 10 damage on the Obstacles layer at
    /// most once per TimeBetweenScrapePenalty, so with a 0.5 s interval a 2 s scrape lands about
    /// four hits. The hull-hit sound plays only on the frame scraping starts.
    /// </summary>
    void LateUpdate() {
        flyer.Steer();
        if (flyer.Scraping) {
            if (Time.time - timeLastScraped > shipStats.TimeBetweenScrapePenalty) {
                timeLastScraped = Time.time;
                me.Hit(10, LayerMask.NameToLayer("Obstacles"));
            }

            if (!wasScraping) {
                fHullHit.Play();
            }
        }

        wasScraping = flyer.Scraping;
        lastPos = me.Trans.position;
    }

    /// <summary>
    /// Calls the sonar only when the state changes, so OnTriggerStay can call this every physics
    /// step without repeating SetJamStatus.
    /// </summary>
    void setJam(bool j) {
        if (j) {
            if (!jammed) {
                sonar.SetJamStatus(true);
            }
        }
        else {
            if (jammed) {
                sonar.SetJamStatus(false);
            }
        }
        jammed = j;
    }

    Collider jammerJammingMe = null;
    bool coverBlown = false;

    protected override void OnTriggerEnter(Collider other) {
        base.OnTriggerEnter(other);
        // Only counts while something listens to CoverBlown; with no listeners, coverBlown stays
        // false.
        if (other.CompareTag("StealthDetect") && CoverBlown != null && !coverBlown) {
            coverBlown = true;
            CoverBlown.Invoke(playerID);
        }
        if (other.CompareTag("GoalWaypoint")) {
            Debug.Log("touched waypoint");
            ArrivedAtWaypoint?.Invoke(playerID);
        }

        if (other.gameObject.layer == LayerMask.NameToLayer("EnemyJammer")) {
            jammerJammingMe = other;
            setJam(true);
        }

        // Layer 12 colliders tagged JusticeRay deal 5 damage on entry, then 1 per OnTriggerStay
        // call while the ship is inside.
        if (other.gameObject.layer == 12) {
            if (other.CompareTag("JusticeRay")) {
                me.Hit(5);
            }
        }
    }

    protected void OnTriggerStay(Collider other) {
        // If one of two overlapping jammers exits and clears jamming, the next stay call from the
        // other turns it back on.
        if (other.gameObject.layer == LayerMask.NameToLayer("EnemyJammer")) {
            jammerJammingMe = other;
            setJam(true);
        }

        if (other.gameObject.layer == 12) {
            if (other.CompareTag("JusticeRay")) {
                me.Hit(1);
            }
        }
    }

    protected override void OnTriggerExit(Collider other) {
        base.OnTriggerExit(other);
        if (other.gameObject.layer == LayerMask.NameToLayer("EnemyJammer") && jammed) {
            setJam(false);
        }
    }


}
