/*
 * A persistent singleton that holds campaign progress, player settings and scene transitions for
 * the game. Awake keeps the first instance and marks it to survive scene loads. Outside the editor
 * it reads settings and save data from PlayerPrefs and then loads scene 1. Static events from
 * mission, pilot and UI classes are subscribed in OnEnable. Kills reported during a mission go
 * into two pending lists, which NextLevel applies and saves, while Retry, ToMenu and ToHangar
 * discard them. Every scene change runs through the toLevel coroutine, which fades the screen and
 * the FMOD master bus, and the loadingLevel flag stops the callers from starting two transitions
 * at once.
 */
using Fleece;
using Rewired;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class GameMaster : MonoBehaviour {
    #region Singleton
    /// <summary>
    /// Set by the first Awake to run; any later copy destroys its own GameObject, so this stays the
    /// object that survives scene loads.
    /// </summary>
    private static GameMaster instance;
    public static GameMaster Instance {
        get { return instance; }
    }
    #endregion
    private int playthroughTotalScore;

    #region SerializeFields
    [SerializeField]
    private Fleece.Story story;
    [SerializeField]
    private Mission[] missions;
    [SerializeField] ScreenTransition transitioner;
    [SerializeField] Pilot[] squadron;
    [SerializeField] Pilot[] enemyAces;
    [SerializeField]
    private ShipStats[] ships;

    PostProcessLayer[] ppls;

    [SerializeField] Material[] paintjobs;

    public Fleece.Story GameStory { get { return story; } }
    public Pilot[] Squadron { get { return squadron; } }
    public Pilot[] Aces { get { return enemyAces; } }
    public ShipStats[] Ships { get { return ships; } }
    [SerializeField] int currentWingman;
    public int CurrentWingmanID { get { return currentWingman; } }
    public int TutorialSceneIndex { get { return tutorialSceneIndex; } }

    /// <summary>
    /// Per-player arrays are indexed by player id, 0 or 1, as SetShip, SetLoadout and the novice
    /// flags are.
    /// </summary>
    public PlayerFlyer[] players = new PlayerFlyer[2];
    [SerializeField]int[] loadouts = new int[2];
    [SerializeField] int[] currentShips = new int[2];
    public int[] CurrentShips { get { return currentShips; }}
    public int[] CurrentLoadouts { get { return loadouts; }}
    private int menuLevel;
    int currentShip;

    public bool PostActionReviewQueued { get { return playPostActionReview; } }
    public bool FirstTime { get { return firstLoad; } }

    /// <summary>
    /// Indexes squadron with no bounds check, so currentWingman must be a valid squadron index when
    /// this is read.
    /// </summary>
    public Pilot CurrentWingman { get { return squadron[currentWingman]; } }
    public Material[] Paintjobs { get { return paintjobs; } }
    public int CurrentMissionIndex { get { return currentMission; } }
    /// <summary>
    /// True while the campaign sits on the final mission; with 5 missions that is index 4.
    /// MissionComplete uses it to pick the final sting and OnLevelWasLoaded uses it to mute SFX.
    /// </summary>
    public bool LastLevel { get { return currentMission == missions.Length - 1; }}
    public int CrawlSceneIndex { get { return crawlSceneIndex; }}
    #endregion

    #region Save-game data
    /// <summary>
    /// Keys are the prefix, the index and a suffix: for i = 2 these are "wingman2alive", which
    /// holds 1 or 0, and "wingman2xp", which holds the XP.
    /// </summary>
    private void saveWingmanStatus(int i) {
        PlayerPrefs.SetInt(savekey_wingmenPrefix + i.ToString() + savekey_alive, squadron[i].Alive ? 1 : 0);
        PlayerPrefs.SetInt(savekey_wingmenPrefix + i.ToString() + savekey_wingmanXP, squadron[i].XP);
    }
    #region Load-game data
    /// <summary>
    /// Only keys that exist are applied, so a pilot with no stored entry keeps its in-memory XP and
    /// alive state; XP is set before the alive state.
    /// </summary>
    private void loadWingmanStatus(int i) {
        string wm_key = savekey_wingmenPrefix + i.ToString() + savekey_alive;
        string xp_key = savekey_wingmenPrefix + i.ToString() + savekey_wingmanXP;
        if(PlayerPrefs.HasKey(xp_key)) {
            squadron[i].SetXP(PlayerPrefs.GetInt(xp_key));
        }
        if(PlayerPrefs.HasKey(wm_key)) {
            if(PlayerPrefs.GetInt(wm_key) == 1) {
                squadron[i].SetAlive();
            } else {
                squadron[i].Kill();
            }
        }
    }

    private void saveEnemyStatus(int i) {
        PlayerPrefs.SetInt(savekey_enemyPrefix + i.ToString() + savekey_alive, enemyAces[i].Alive ? 1 : 0);
    }
    /// <summary>
    /// Same key scheme as the wingmen with the "ace" prefix, for example "ace0alive"; a missing key
    /// leaves the ace as it is.
    /// </summary>
    private void loadEnemyStatus(int i) {
        if(i > enemyAces.Length) {
            return;
        }
        string e_key = savekey_enemyPrefix + i.ToString() + savekey_alive;
        if(PlayerPrefs.HasKey(e_key)) {
            if(PlayerPrefs.GetInt(e_key) == 1) {
                enemyAces[i].SetAlive();
            } else {
                enemyAces[i].Kill();
            }
        }
    }

    /// <summary>
    /// Each novice flag is stored as 1 for novice and 0 otherwise, one per player.
    /// </summary>
    private const string savekey_controlScheme1IsNovice = "controlScheme1";
    private const string savekey_controlScheme2IsNovice = "controlScheme2";
    private const string savekey_currentMission = "currentMission";
    private const string savekey_wingmenPrefix = "wingman";
    private const string savekey_enemyPrefix = "ace";
    private const string savekey_wingmanXP = "xp";
    private const string savekey_alive = "alive";

    /// <summary>
    /// True when there is no save or the stored mission is 0; FirstTime reports it.
    /// </summary>
    bool firstLoad;

    /// <summary>
    /// Writes the mission index, both novice flags and the alive state and XP of every pilot.
    /// NextLevel (outside coop), the first ToHangar of a campaign and SaveGame call it.
    /// </summary>
    private void saveGamedata() {
        PlayerPrefs.SetInt(savekey_currentMission, currentMission);
        PlayerPrefs.SetInt(savekey_controlScheme1IsNovice, Novice[0] ? 1 : 0);
        PlayerPrefs.SetInt(savekey_controlScheme2IsNovice, Novice[1] ? 1 : 0);
        for(int i = 0; i < squadron.Length; i++) {
            saveWingmanStatus(i);
        }
        for(int i = 0; i < enemyAces.Length; i++) {
            saveEnemyStatus(i);
        }
    }

    private void loadGamedata() {
        bool hasSavedGame = PlayerPrefs.HasKey(savekey_currentMission);
        // A stored mission index of 0 counts as no save, so pilots and control schemes are loaded
        // only once the campaign has moved past mission 0; Awake loads settings on every start.
        firstLoad = !hasSavedGame || PlayerPrefs.GetInt(savekey_currentMission) == 0;
        if(!firstLoad) {
            firstLoad = false;
            Novice[0] = PlayerPrefs.GetInt(savekey_controlScheme1IsNovice) == 1;
            Novice[1] = PlayerPrefs.GetInt(savekey_controlScheme2IsNovice) == 1;
            currentMission = PlayerPrefs.GetInt(savekey_currentMission);
            // A resumed campaign starts with the post-action review flag set, which
            // PostActionReviewQueued reports.
            playPostActionReview = true;
            for(int i = 0; i < squadron.Length; i++) {
                loadWingmanStatus(i);
            }
            for(int i = 0; i < enemyAces.Length; i++) {
                loadEnemyStatus(i);
            }
        }
        Debug.Log("CurrentMissionIndex: " + CurrentMissionIndex);
    }
    #endregion
    #endregion

    #region Settings and Menus
    #region Properties
    public bool PostProcessingEnabled { get { return ppOn; } }
    public bool PPOn { get { return ppOn; } }
    public bool FullScreen { get { return fullScreen; } }
    public Vector2Int ScreenRes { get { return new Vector2Int(screenResX, screenResY); } }
    /// <summary>
    /// Stored volume is 0 to 1 and is reported as a whole 0–10 level; the fraction is truncated, so
    /// 0.85 gives 8.
    /// </summary>
    public int BGMVol { get { return (int)(bgmVol * 10.0f); } }
    public int SFXVol { get { return (int)(sfxVol * 10.0f); } }
    public int AALevel { get { return aaLevel; } }
    #endregion
    #region Data-methods
    /// <summary>
    /// Field defaults; they stay in force in the editor, where Awake does not call loadSettings.
    /// The resolution starts at 0×0 until a stored or chosen value replaces it.
    /// </summary>
    bool ppOn = true;
    bool fullScreen = true;
    int screenResX;
    int screenResY;
    int targetFramerate = -1;
    int aaLevel = 0;
    float bgmVol = 0.8f;
    float sfxVol = 0.8f;
    /// <summary>
    /// Writes default values to PlayerPrefs, but applySettings reads the fields and not the prefs,
    /// so the in-memory settings only take these values when loadSettings runs again.
    /// </summary>
    private void resetSettings() {
        PlayerPrefs.SetFloat("bgmVol", 0.7f);
        PlayerPrefs.SetFloat("sfxVol", 0.7f);
        PlayerPrefs.SetInt("screenResX", screenResX);
        PlayerPrefs.SetInt("screenResY", screenResY);
        PlayerPrefs.SetInt("fullScreen", 1);
        PlayerPrefs.SetInt("postProcessing", 1);
        PlayerPrefs.SetInt("aaLevel", 2);
        applySettings();
    }
    /// <summary>
    /// Each setter below calls this, so every change is persisted at once, the frame-rate limit
    /// included.
    /// </summary>
    private void saveSettings() {
        PlayerPrefs.SetFloat("bgmVol", bgmVol);
        PlayerPrefs.SetFloat("sfxVol", sfxVol);
        PlayerPrefs.SetInt("screenResX", screenResX);
        PlayerPrefs.SetInt("screenResY", screenResY);
        PlayerPrefs.SetInt("fullScreen", fullScreen ? 1 : 0);
        PlayerPrefs.SetInt("postProcessing", ppOn ? 1 : 0);
        PlayerPrefs.SetInt("aaLevel", aaLevel);
        PlayerPrefs.SetInt("targetFramerate", targetFramerate);
    }
    /// <summary>
    /// Missing keys fall back to 0.7 volume, full screen, post-processing on, AA level 2 and 60
    /// fps. A missing resolution leaves the current fields untouched.
    /// </summary>
    private void loadSettings(bool apply = true) {
        if(PlayerPrefs.HasKey("bgmVol")) {
            bgmVol = PlayerPrefs.GetFloat("bgmVol");
        } else {
            bgmVol = 0.7f;
        }

        if(PlayerPrefs.HasKey("sfxVol")) {
            sfxVol = PlayerPrefs.GetFloat("sfxVol");
        } else {
            sfxVol = 0.7f;
        }

        if(PlayerPrefs.HasKey("screenResX")) {
            screenResX = PlayerPrefs.GetInt("screenResX");
        }
        if(PlayerPrefs.HasKey("screenResY")) {
            screenResY = PlayerPrefs.GetInt("screenResY");
        }

        if(PlayerPrefs.HasKey("fullScreen")) {
            fullScreen = PlayerPrefs.GetInt("fullScreen") == 1;
        } else {
            fullScreen = true;
        }

        if(PlayerPrefs.HasKey("postProcessing")) {
            ppOn = PlayerPrefs.GetInt("postProcessing") == 1;
        } else {
            ppOn = true;
        }

        if(PlayerPrefs.HasKey("aaLevel")) {
            aaLevel = PlayerPrefs.GetInt("aaLevel");
        } else {
            aaLevel = 2;
        }

        if(PlayerPrefs.HasKey("targetFramerate")) {
            targetFramerate = PlayerPrefs.GetInt("targetFramerate");
        } else {
            targetFramerate = 60;
        }
        if(apply) {
            applySettings();
        }
    }

    /// <summary>
    /// Pushes every setting field to the engine and the audio buses. TogglePP at the end also
    /// raises SetPP and saves the settings.
    /// </summary>
    private void applySettings() {
        int msaaSamples = 0;
        // AA level maps to MSAA samples: 0→0, 1→2, 2→4, 3→8. Any other level keeps msaaSamples at
        // 0, which turns MSAA off.
        switch(aaLevel) {
            case 0:
            msaaSamples = 0;
            break;
            case 1:
            msaaSamples = 2;
            break;
            case 2:
            msaaSamples = 4;
            break;
            case 3:
            msaaSamples = 8;
            break;
        }
        QualitySettings.antiAliasing = msaaSamples;
        FMODController.Instance.SetBusVolume("bus:/BGM", bgmVol);
        FMODController.Instance.SetBusVolume("bus:/SFX", sfxVol);
        Screen.SetResolution(screenResX, screenResY, fullScreen);
        TogglePP(ppOn);
        // Always 60 here, whatever targetFramerate was loaded; only SetFramerateLimit applies 30.
        Application.targetFrameRate = 60;
    }
    #endregion
    // Data-methods
    #region Interface-methods
    public void SetFramerateLimit(int n) {
        // Option 2 means 30 fps; option 1 and any other value give 60.
        int framerate = 60;
        switch(n) {
            case 1:
            framerate = 60;
            break;
            case 2:
            framerate = 30;
            break;
        }
        this.targetFramerate = framerate;
        Application.targetFrameRate = targetFramerate;
        saveSettings();
    }

    /// <summary>
    /// Set BGM volume with a level from 0 to 10.0f
    /// </summary>
    public void SetBGMVolume(int i) {
        // The new level goes straight to the BGM bus and is saved. Pause later restores the bus to
        // this stored value.
        bgmVol = Consts.Remap(i, 0f, 10f, 0f, 1f);
        FMODController.Instance.SetBusVolume("bus:/BGM", bgmVol);
        saveSettings();
    }

    /// <summary>
    /// Set SFX volume with a level from 0 to 10.0f
    /// </summary>
    public void SetSFXVolume(int i) {
        sfxVol = Consts.Remap(i, 0f, 10f, 0f, 1f);
        FMODController.Instance.SetBusVolume("bus:/SFX", sfxVol);
        saveSettings();
    }

    /// <summary>
    /// Keeps the current resolution and changes only the window mode.
    /// </summary>
    public void SetScreenMode(bool fs) {
        fullScreen = fs;
        Screen.SetResolution(screenResX, screenResY, fullScreen);
        saveSettings();
    }

    /// <summary>
    /// The option is an index into Screen.resolutions and must be in range. It applies every
    /// setting, which also saves them through TogglePP.
    /// </summary>
    public void SetResolution(int option) {
        Resolution res = Screen.resolutions[option];
        screenResX = res.width;
        screenResY = res.height;
        applySettings();
    }
    /// <summary>
    /// Applies only the resolution and window mode, without re-running the AA, audio or
    /// post-processing steps.
    /// </summary>
    public void SetResolution(int width, int height) {
        screenResX = width;
        screenResY = height;
        Screen.SetResolution(screenResX, screenResY, fullScreen);
        saveSettings();
    }

    /// <summary>
    /// Only stores and saves the level; QualitySettings.antiAliasing changes on the next
    /// applySettings, for example through SetResolution(option).
    /// </summary>
    public void SetAA(int level) {
        aaLevel = level;
        saveSettings();
    }

    /// <summary>
    /// Listeners to SetPP switch their effects. toLevel calls this after each scene load, so
    /// objects in the new scene get the current state.
    /// </summary>
    public void TogglePP(bool b) {
        ppOn = b;
        Debug.Log("Toggling postprocessing " + (b ? "on" : "off"));
        SetPP?.Invoke(b);
        saveSettings();

    }

    #endregion
    #region Delegates
    public delegate void PPSetter(bool b);
    public static event PPSetter SetPP;
    #endregion
    #endregion

    #region Game master state and processes
    /// <summary>
    /// 0 means the campaign has not started. ToHangar moves it to 1 on first entry, and a value of
    /// missions.Length after the last mission triggers the epilogue. The mission scene index is
    /// this plus lvlIndexOffset, so mission 2 loads scene 5.
    /// </summary>
    [SerializeField] int currentMission;
    int currentCoopMission;
    [SerializeField] int crawlSceneIndex;
    [SerializeField] int tutorialSceneIndex;
    bool inHangar;
    public bool InHangar { get { return inHangar; } }

    /// <summary>
    /// In coop, NextLevel advances currentCoopMission instead and does not save.
    /// </summary>
    public bool coop;

    Ranking ranking;

    /// <summary>
    /// DeleteAll also wipes the stored settings. Pilots are revived in memory, but their XP in
    /// memory is kept.
    /// </summary>
    private void dumpSave() {
        PlayerPrefs.DeleteAll();
        currentMission = 0;
        for(int i = 0; i < squadron.Length; i++) {
            squadron[i].SetAlive();
        }
        for(int i = 0; i < enemyAces.Length; i++) {
            enemyAces[i].SetAlive();
        }
    }

    public void SaveGame() {
        saveGamedata();
    }

    public void LoadGame() {
        loadGamedata();
    }

    public void DumpSave() {
        dumpSave();
    }

    /// <summary>
    /// Returns current mission defined by the stored current mission index
    /// </summary>
    public Mission CurrentMission() {
        // Falls back to missions[0] when the index is 0, negative or past the end; right after the
        // last mission, when the index equals missions.Length, this returns the first mission. It
        // returns null when there are no missions.
        Mission mission = null;
        if(missions != null && missions.Length > 0) {
            if(missions.Length > currentMission && currentMission > 0) {
                mission = missions[currentMission];
            } else {
                mission = missions[0];
            }
        }
      
        return mission;
    }
    /// <summary>
    /// Returns the mission specified by provided mission index
    /// </summary>
    public Mission GetMission(int m) {
        Mission mission = null;
        if(missions != null && missions.Length > 0 && m < missions.Length && m > -1) {
            mission = missions[m];
        }

        return mission;
    }

    /// <summary>
    /// Update turns this into a time scale of 0.1, unless the game is paused.
    /// </summary>
    public void FreezeTime(bool frozen) {
        Debug.Log("Freezing time");
        timeFrozen = frozen;
    }
    bool timeFrozen;

    bool paused;

    public delegate void Pauser(bool p);
    public static event Pauser Paused;

    /// <summary>
    /// Pause the game (freeze everything)
    /// </summary>
    public void Pause(bool paused) {
        this.paused = paused;
        if(paused) {
            FMODController.Instance.SetBusVolume("bus:/BGM", 0.0f);
            FMODController.Instance.SetBusVolume("bus:/SFX", 0.0f);
        } else {
            FMODController.Instance.SetBusVolume("bus:/BGM", bgmVol);
            FMODController.Instance.SetBusVolume("bus:/SFX", sfxVol);


        }
        Paused?.Invoke(paused);
    }

    /// <summary>
    /// Take screenshot, okay
    /// </summary>
    [SerializeField] string screenshotName;
    /// <summary>
    /// Starts at -1 so the first capture is suffixed _0. A superSize of 2 captures at twice the
    /// screen resolution, and no extension is appended to the name.
    /// </summary>
    int screenshotCount = -1;
    public void TakeScreenshot() {
        screenshotCount++;
        ScreenCapture.CaptureScreenshot(screenshotName + "_" + screenshotCount, 2);
    }
    #endregion

    #region Game state transitions
    public void SetCurrentWingman(int id) {
        // Also updates the static WINGMAN so other classes can read the choice without the
        // instance.
        currentWingman = WINGMAN = id;
    }

    /// <summary>
    /// The id picks the player slot, 0 or 1, in currentShips.
    /// </summary>
    public void SetShip(int ship, int id = 0) {
        currentShip = 0;
        currentShips[id] = ship;
    }

    public void SetLoadout(int loadoutIndex, int id = 0) {
        loadouts[id] = loadoutIndex;
    }

    public void LevelUpCurrentWingman(int xp) {
        // Applies to the pilot at currentWingman; NextLevel passes the XP earned from the ranking.
        squadron[currentWingman].LevelUp(xp);
    }

    public void KillWingman() {
        squadron[currentWingman].Kill();
    }

    /// <summary>
    /// Scene 2 loads with a black fade, because ToLevel uses black for any index below 3.
    /// </summary>
    public void ToMenu() {
        playPostActionReview = false;
        // Leaving a mission without success drops the losses marked in it, as Retry does.
        wingmenToKillIfSucceed = new List<int>();
        pilotsToKillIfSucceed = new List<int>();
        ToLevel(2);
    }

    /// <summary>
    /// The crawl scene reads currentCrawl through RequestCrawlType, so this shows only the credits.
    /// </summary>
    public void ToCredits() {
        currentCrawl = Crawl.creditsOnly;
        ToLevel(crawlSceneIndex);
    }

    public void NewGame() {
        ToHangar();
    }

    /// <summary>
    /// Has three outcomes. With mission 0 outside the crawl scene it starts the campaign: prologue
    /// crawl, mission 1, aces revived and saved. With the mission index equal to missions.Length it
    /// plays the epilogue and resets to 0 without saving. Otherwise it loads the hangar, scene 3.
    /// With mission 0 inside the crawl scene it goes to the hangar.
    /// </summary>
    public void ToHangar() {
        Debug.Log("To Hangar: currentMission = ..."+currentMission);
        // NextLevel has applied the losses by now; any other way here drops them, as in ToMenu.
        wingmenToKillIfSucceed = new List<int>();
        pilotsToKillIfSucceed = new List<int>();
        // Application.loadedLevel is the build index of the active scene.
        if (currentMission == 0 && Application.loadedLevel != crawlSceneIndex) {
            currentCrawl = Crawl.prologue;
            currentMission = 1;
            //play intro cutscene!
            for (int i = 0; i < enemyAces.Length; i++) {
                enemyAces[i].SetAlive();
            }
            saveGamedata();
            if (!loadingLevel) {
                StartCoroutine(toLevel(crawlSceneIndex, Color.black));
            }
            return;
        } else
        if (currentMission == missions.Length) {
            //play epilogue cutscene!
            currentCrawl = Crawl.epilogue;
            currentMission = 0;
            if (!loadingLevel) {
                StartCoroutine(toLevel(crawlSceneIndex, Color.white));
            }
            return;
        }
        playPostActionReview = true;
        if (!loadingLevel) {
            StartCoroutine(toLevel(3, Color.black));
        }
    }

    /// <summary>
    /// NextLevel does not advance the mission inside the tutorial scene, so it reaches ToHangar
    /// still at 0 and takes the prologue branch.
    /// </summary>
    public void ToTutorial() {
        currentMission = 0;
        if (!loadingLevel) {
            StartCoroutine(toLevel(tutorialSceneIndex, Color.black));
        }
    }

    /// <summary>
    /// Keeps only the latest ranking; NextLevel turns it into XP.
    /// </summary>
    private void receiveRanking(Ranking r) {
        this.ranking = r;
    }

    [SerializeField] bool playPostActionReview;

    /// <summary>
    /// The order matters: advance the mission, apply the pending kills, clear the lists, award XP,
    /// save, then go to the hangar. Saving after the kills and the increment makes a reload resume
    /// at the next mission with those deaths kept.
    /// </summary>
    public void NextLevel() {
        Debug.Log("Next Level...");
        if (!coop) {
            if (Application.loadedLevel != tutorialSceneIndex) {
                currentMission++;
            }
        } else {
            currentCoopMission++;
        }
        //kill aces and wingmen marked as killed during the mission
        if(pilotsToKillIfSucceed != null && pilotsToKillIfSucceed.Count > 0) {
            // Aces are matched by Pilot.ID and not by array position.
            foreach(int i in pilotsToKillIfSucceed) {
                foreach(Pilot p in enemyAces) {
                    if(p.ID == i) {
                        p.Kill();
                    }
                }
            }
        }
        if(wingmenToKillIfSucceed != null && wingmenToKillIfSucceed.Count > 0) {
            foreach(int i in wingmenToKillIfSucceed) {
                foreach(Pilot p in squadron) {
                    if(p.ID == i) {
                        p.Kill();
                    }
                }
            }
        }
        wingmenToKillIfSucceed = new List<int>();
        pilotsToKillIfSucceed = new List<int>();
        // XP is twice the ranking's value plus 5: a ranking of 0 gives 10 and a ranking of 3 gives
        // 16.
        LevelUpCurrentWingman(((int)ranking + 5) * 2);
        if (!coop) {
            saveGamedata();
        }
        playPostActionReview = true;
        ToHangar();
    }

    /// <summary>
    /// Scenes 0–2 fade through black and every later scene through white; the default, 4, is the
    /// first mission scene.
    /// </summary>
    public void ToLevel(int level = 4) {
        if (!loadingLevel) {
            StartCoroutine(toLevel(level, level < 3 ? Color.black : Color.white));
        }
    }

    /// <summary>
    /// Mission n loads scene n + 3, through white, and clears the review flag.
    /// </summary>
    public void ToCurrentMission() {
        playPostActionReview = false;
        Debug.Log("Loading current mission: " + currentMission + ", level index: " + (currentMission + lvlIndexOffset));
        if (!loadingLevel) {
            StartCoroutine(toLevel(currentMission + lvlIndexOffset, Color.white));
        }
    }

    /// <summary>
    /// Retry mission.
    /// </summary>
    public void Retry() {
        Debug.Log("Retry...");
        wingmenToKillIfSucceed = new List<int>();
        pilotsToKillIfSucceed = new List<int>();
        ToLevel(Application.loadedLevel);
    }

    /// <summary>
    /// The level -1 makes toLevel quit after the fade-out instead of loading. Unlike the other
    /// transitions, it does not check loadingLevel.
    /// </summary>
    public void Exit() {
        playPostActionReview = false;
        StartCoroutine(toLevel(-1, Color.black));
    }
    #endregion

    #region Level-loading
    /// <summary>
    /// Set for the whole fade-out and load, and cleared before the final volume ramp, so a new
    /// transition can start during that ramp.
    /// </summary>
    bool loadingLevel;
    MissionController missionControl;
    int levelOffs = 2;
    int lvlIndexOffset = 3;

    /// <summary>
    /// Screen fade and audio stop, then the load, then the fade-in. WaitForSeconds follows
    /// Time.timeScale, so every wait here stretches while the game is paused or frozen.
    /// </summary>
    private IEnumerator toLevel(int level, Color c) {
        loadingLevel = true;
        // Update moves the AudioSource music toward this target at 2 per second, so it reaches
        // silence from full volume in 0.5 s.
        volumeTarget = 0.0f;
        transitioner.SimpleFade(c, false, 3.0f);
        FMOD.Studio.Bus masterBus = FMODUnity.RuntimeManager.GetBus("Bus:/");
        masterBus.stopAllEvents(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

        yield return new WaitForSeconds(2.0f);
        if (level > -1) {
            float v = 0.0f;
            float t = Time.time;
            // Each frame lerps from the current volume toward 0, with a factor that reaches 1
            // after 2 s, so the bus is silent well before the 4 s loop ends.
            while (Time.time - t < 4.0f) {
                masterBus.getVolume(out v);
                masterBus.setVolume(Mathf.Lerp(v, 0.0f, Mathf.Clamp01((Time.time - t) / 2.0f)));
                yield return null;
            }
            AsyncOperation loadOperation = Application.LoadLevelAsync(level);
            while (!loadOperation.isDone) {
                yield return null;
            }
            // Scene 3 is the hangar; every other scene clears inHangar.
            inHangar = level == 3;
            missionControl = FindObjectOfType<MissionController>();
            yield return new WaitForSeconds(0.01f);
            TogglePP(ppOn);
            
            yield return new WaitForSeconds(0.5f);

            // The new scene starts at 0.1 volume. The ramp below lerps toward 1 with a factor that
            // reaches 1 after 1 s.
            masterBus.setVolume(0.1f);
            transitioner.SimpleFade(c, true, 2.5f);
            loadingLevel = false;

            t = Time.time;
            while (Time.time - t < 2.0f) {
                masterBus.getVolume(out v);
                masterBus.setVolume(Mathf.Lerp(v, 1.0f, Mathf.Clamp01(Time.time - t)));
                yield return null;
            }
        } else {
            Application.Quit();
        }
        yield return true;
    }
    #endregion

    #region FMOD audio
    #region Inspector Refs
    public AudioSource asBGM;
    public AudioSource asObjectiveUpdate;
    public AudioClip[] missionSongs;
    public AudioClip[] briefingSongs;
    public BGMSong[] bgmSongs;
    public AudioClip cSucceed;
    public AudioClip cFail;
    public AudioClip cFinalSuceed;
    public AudioClip cFinalFail;
    public AudioClip cTransitionPickSlide;
    #endregion
    [SerializeField, FMODUnity.EventRef] string songMainTheme;
    [SerializeField, FMODUnity.EventRef] string[] songs;
    [SerializeField, FMODUnity.EventRef] string[] songsBriefings;
    [SerializeField, FMODUnity.EventRef] string eSucceed;
    [SerializeField, FMODUnity.EventRef] string eFail;
    [SerializeField, FMODUnity.EventRef] string eFinalSuceed;

    /// <summary>
    /// Used by Update to fade asBGM; toLevel sets it to 0.
    /// </summary>
    float volumeTarget = 1.0f;

    /// <summary>
    /// Maps each end-of-mission choice onto the matching transition.
    /// </summary>
    private void PostMissionDecider_PostLevelDecision(PostLevelDecisionType decision) {
        switch(decision) {
            case PostLevelDecisionType.retry: Retry(); break;
            case PostLevelDecisionType.next: NextLevel(); break;
            case PostLevelDecisionType.hangar: ToHangar(); break;
            case PostLevelDecisionType.menu: ToMenu(); break;
        }
    }
    #region Music playing
    FMOD.Studio.EventInstance bgmEvent;
    int bgmSongChoice;

    /// <summary>
    /// Null or empty event paths are skipped. The caller must stop the previous bgmEvent first,
    /// since this overwrites the handle.
    /// </summary>
    private void playBGM(string song) {
        if (song != null && !song.Equals("")) {
            bgmEvent = FMODUnity.RuntimeManager.CreateInstance(song);
            bgmEvent.start();
        }
    }

    /// <summary>
    /// The old song fades out and is released before the new one. A value of -1, or any index past
    /// the songs array, leaves the music silent.
    /// </summary>
    private void MissionController_RequestSong(MissionSong s) {
        if (bgmEvent.isValid()) {
            bgmEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            bgmEvent.release();
        }
        int song = (int)s;
        if (song >= songs.Length || song == -1) {
            return;
        }

        playBGM(songs[song]);
    }

    /// <summary>
    /// Plays the intro clip once and waits for it to finish, then loops the loop clip; either step
    /// is skipped when its clip is missing.
    /// </summary>
    private IEnumerator playMissionSong() {
        if (bgmSongChoice < 0 || bgmSongChoice >= bgmSongs.Length) {
            yield return true;
        }
        if (bgmSongs[bgmSongChoice].intro) {
            asBGM.loop = false;
            asBGM.clip = bgmSongs[bgmSongChoice].intro;
            asBGM.Play();
            while (asBGM.isPlaying) {
                yield return null;
            }
        }
        if (bgmSongs[bgmSongChoice].loop) {
            asBGM.loop = true;
            asBGM.clip = bgmSongs[bgmSongChoice].loop;
            asBGM.Play();
        }
        yield return true;
    }

    #endregion

    /// <summary>
    /// Stops the mission music first so the sting plays alone.
    /// </summary>
    private void MissionController_MissionComplete(bool succeeded) {
        if (bgmEvent.isValid()) {
            bgmEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            bgmEvent.release();
        }
        // On success the final-mission sting replaces the normal one; any failure plays eFail.
        // Released at once: FMOD frees it when it has played out.
        FMOD.Studio.EventInstance sting = FMODUnity.RuntimeManager.CreateInstance(succeeded ? Instance.LastLevel ? eFinalSuceed : eSucceed : eFail);
        sting.start();
        sting.release();
    }

    #region Intro-scene
    /// <summary>
    /// ToHangar and ToCredits set this before loading the crawl scene, which reads it through
    /// RequestCrawlType.
    /// </summary>
    [SerializeField] Crawl currentCrawl; 
    public Crawl RequestCrawlType() { return currentCrawl; }
    #endregion

    FMOD.Studio.EventInstance briefingEvent;
    /// <summary>
    /// The previous briefing stops at once rather than fading. The index must be valid for
    /// songsBriefings.
    /// </summary>
    public void RequestBriefingSong(int which) {
        StopCoroutine("playMissionSong");

        if (briefingEvent.isValid()) {
            briefingEvent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            briefingEvent.release();
        }
        briefingEvent = FMODUnity.RuntimeManager.CreateInstance(songsBriefings[which]);


        briefingEvent.start();
    }

    /// <summary>
    /// The theme plays through FMOD; the loop flag affects only the asBGM AudioSource.
    /// </summary>
    public void PlayMainTheme() {
        MissionController_RequestSong(MissionSong.mainTheme);
        asBGM.loop = true;
    }

    public void PlayCredits() {
        MissionController_RequestSong(MissionSong.credits);
        asBGM.loop = false;
    }
#endregion

    /// <summary>
    /// Novice is static and shared by both players; this sets both slots, and saveGamedata stores
    /// them.
    /// </summary>
    public void SetControlSchemeToNovice(bool b) {
	    Novice[0] = Novice[1] = b;
    }
    public static bool[] Novice = new bool[2];

	/// <summary>
	/// Flips the flag for one player only; the id must be 0 or 1.
	/// </summary>
	private void PlayerFlyer_ToggleControls(int id) {
        Novice[id] = !Novice[id];
    }
    int wingmanShip;

    public static int WINGMAN = 0;
    /// <summary>
    /// Losses marked during the current mission; they become permanent only in NextLevel.
    /// </summary>
    List<int> wingmenToKillIfSucceed;
    List<int> pilotsToKillIfSucceed;

    /// <summary>
    /// True if the id is pending death in this mission or the squadron entry at that index is
    /// already dead. An out-of-range id is false unless it is in the pending list.
    /// </summary>
    public bool WingmanDeadInAnyWay(int id) {
        if(wingmenToKillIfSucceed != null) {
            for(int i = 0; i < wingmenToKillIfSucceed.Count; i++) {
                if(wingmenToKillIfSucceed[i] == id) {
                    return true;
                }
            }
        }
        
        if(id < 0) {
            return false;
        }
        if(id >= squadron.Length) {
            return false;
        }
        return !squadron[id].Alive;
    }

    /// <summary>
    /// There is no duplicate check here, so one ID can appear twice; NextLevel then calls Kill once
    /// for each entry.
    /// </summary>
    private void WingmanUI_Killed(Pilot p, bool dead) {
        if(wingmenToKillIfSucceed == null) {
            wingmenToKillIfSucceed = new List<int>();
        }
        wingmenToKillIfSucceed.Add(p.ID);
    }

    /// <summary>
    /// Records each killed pilot once, and only if its ID belongs to an enemy ace; null and non-ace
    /// pilots are ignored.
    /// </summary>
    private void PilotFlyer_PilotKilled(Pilot killed) {
        if(pilotsToKillIfSucceed == null) {
            pilotsToKillIfSucceed = new List<int>();
        }
        if(killed != null) {
            if(!pilotsToKillIfSucceed.Contains(killed.ID)) {
                for(int i = 0; i < enemyAces.Length; i++) {
                    if(enemyAces[i].ID == killed.ID) {
                        pilotsToKillIfSucceed.Add(killed.ID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Negative objective ids update silently. On the last level this restores the SFX bus that
    /// OnLevelWasLoaded muted there.
    /// </summary>
    private void MissionController_ObjectiveUpdate(int objectiveID, MissionObjective obj) {
        if (objectiveID > -1) {
            asObjectiveUpdate.Play();
        }
        if(LastLevel) {
            FMODController.Instance.SetBusVolume("bus:/SFX", sfxVol);
        }
    }

    #region Unity
    /// <summary>
    /// Each subscription has a matching removal in OnDisable, so the static events do not keep
    /// calling this object after it is disabled.
    /// </summary>
    private void OnEnable() {
        PostMissionDecider.PostLevelDecision += PostMissionDecider_PostLevelDecision;
        MissionController.RequestSong += MissionController_RequestSong;
        MissionController.ObjectiveUpdate += MissionController_ObjectiveUpdate;
        MissionController.MissionComplete += MissionController_MissionComplete;
        PlayerFlyer.ToggleControls += PlayerFlyer_ToggleControls;
        WingmanUI.Killed += WingmanUI_Killed;
        PilotFlyer.PilotKilled += PilotFlyer_PilotKilled;
        PlayerUIController.MissionRanked += receiveRanking;
    }
    private void OnDisable() {
        PostMissionDecider.PostLevelDecision -= PostMissionDecider_PostLevelDecision;
        MissionController.RequestSong -= MissionController_RequestSong;
        MissionController.ObjectiveUpdate -= MissionController_ObjectiveUpdate;
        MissionController.MissionComplete -= MissionController_MissionComplete;
        PlayerFlyer.ToggleControls -= PlayerFlyer_ToggleControls;
        WingmanUI.Killed -= WingmanUI_Killed;
        PilotFlyer.PilotKilled -= PilotFlyer_PilotKilled;
        PlayerUIController.MissionRanked -= receiveRanking;
    }

    /// <summary>
    /// Scenes below 4, the menus and the hangar, get 15-unit close-fit shadows; mission scenes get
    /// 50-unit stable-fit shadows. The final mission starts with SFX muted unless it is the crawl
    /// scene.
    /// </summary>
    void OnLevelWasLoaded(int level) {
        if(level < 4) {
            QualitySettings.shadowDistance = 15.0f;
            QualitySettings.shadowProjection = ShadowProjection.CloseFit;
        } else {
            QualitySettings.shadowDistance = 50.0f;
            QualitySettings.shadowProjection = ShadowProjection.StableFit;
            if(LastLevel && level != CrawlSceneIndex) {
                FMODController.Instance.SetBusVolume("bus:/SFX", 0.0f);

            }
        }
    }

    /// <summary>
    /// A duplicate returns right after Destroy, before touching the cursor, the saved data or the
    /// scene. Outside the editor the first instance loads settings and the save unless blockLoad is
    /// set, then jumps to scene 1; in the editor neither step runs.
    /// </summary>
    void Awake() {
        if (instance == null) {
            instance = this;
        } else {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        // With vSync off, Application.targetFrameRate is what limits the frame rate.
        QualitySettings.vSyncCount = 0;

        if(!Application.isEditor) {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Confined;
        }
        
        if(!Application.isEditor && !blockLoad) {
            loadSettings();
            loadGamedata();
        }
        if (!Application.isEditor) {
            Application.LoadLevel(1);
        }

        // Creates the pending-loss lists even when no save was loaded, so NextLevel and the kill
        // handlers start from empty lists.
        wingmenToKillIfSucceed = new List<int>();
        pilotsToKillIfSucceed = new List<int>();

        Debug.Log("CurrentMission " + currentMission);
    }

    public bool blockLoad;

#region Optimization checks
    void Update() {
        asBGM.volume = Mathf.MoveTowards(asBGM.volume, volumeTarget, Time.deltaTime * 2);
        // Rewritten every frame, so any time scale set elsewhere is overwritten. Pause wins over
        // freeze, which wins over normal speed.
        Time.timeScale = paused ? 0.00001f : (timeFrozen ? 0.1f : 1.0f);
        // Replaces an unlimited rate (-1) or anything above 60 with 60; a 30 fps limit is kept.
        if (Application.targetFrameRate < 0 || Application.targetFrameRate > 60) {
            Application.targetFrameRate = 60;
        }
        
        if(ppls != null && ppls.Length > 0) {
            for(int i = 0; i < ppls.Length; i++) {
                ppls[i].enabled = ppOn;
            }
        }
        

        // Forces a full garbage collection once every 60 frames.
        if(Time.frameCount % 60 == 0) {
            System.GC.Collect();
        }
        // Screenshots on S work only when trailerMode is set.
        if(trailerMode && Input.GetKeyDown(KeyCode.S)) {
            TakeScreenshot();
        }
	}
    public bool trailerMode;
#endregion
#endregion
}
