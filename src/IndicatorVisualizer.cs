/*
 * Keeps one HUD marker per spawned Destructible, keyed by its ID, by listening to the static
 * Destructible spawn and destroy events while enabled. Each frame an outside caller runs UpdateMe.
 * UpdateMe calls updateIndicators, which places markers from viewport coordinates, draws the line
 * to the locked unit, sets the in-range flag and then runs attemptGetLock to search for or cycle
 * the lock. UpdateMe then raises enteredExitedRange when that flag changed, and picks the FMOD
 * lock loop from the locked unit's angle and distance. Start announces the instance through the
 * static Register event so a manager can drive it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using System;

public class IndicatorVisualizer : MonoBehaviour
{
    /// <summary>
    /// Forward-distance limit, in the flyer's local z, for playing a lock loop in UpdateMe; the
    /// lock search uses its own fixed depth limit of 7000 instead.
    /// </summary>
    public float Range = 3000;
    [SerializeField] PlayerFlyer flyer;
    Player player;

    public static event Registrar Register;
    int id;
    /// <summary>
    /// Scratch state for attemptGetLock, reset at the start of every search.
    /// </summary>
    Vector2 lClosestPos = Vector2.positiveInfinity;
    int lClosestPosIndex = -1;
    float lClosestAng = 360;
    Vector3 lPos = Vector3.zero;
    Vector3 lViewPos = Vector3.zero;
    Vector3 lVp = Vector3.zero;
    Vector2 lVPos = Vector3.zero;
    public Transform canvas;
    public Slider[] hps;
    public GameObject imgPrefab;
    public GameObject hpPrefab;
    public AudioSource aSLockHit, aSLockLoops;
    public AudioClip aCLockWithinRange, aCLocked;
    public LineRenderer lineToTarget;
    public event LockOnHandler lockedOn;
    public event RangeHandler enteredExitedRange;
    public Color defaultColor, canLockColor, lockedColor;
    Destructible lockedD;
    public Destructible LockedD { get { return lockedD; } }

    Vector2 closestDist;
    bool targetsInCenter;
    public bool TargetsInCenter { get { return targetsInCenter; } }
    bool inLockRange;
    public bool InLockRange { get { return inLockRange; } }
    public float ClosestDist
    {
        get
        {
            // Clamping to length 1 first keeps the result within 0 to 1: (3, 4) gives 1, while
            // (0.3, 0.4) gives 0.5.
            return Vector2.ClampMagnitude(closestDist, 1).magnitude;
        }
    }
    float lDistFromCenter = Mathf.Infinity;
    float lastDistFromCenter = Mathf.Infinity;
    float lastDist = Mathf.Infinity;
    /// <summary>
    /// Half-angle in degrees around the flyer's forward. The lock search accepts angles up to and
    /// including it; inLockRange needs the angle to be strictly below it.
    /// </summary>
    public float targetThresh = 5.0f;
    float closestPos = Mathf.Infinity;
    int currentMarker = -1;
    public void SetPlayer(PlayerFlyer p)
    {
        flyer = p;
    }

    /// <summary>
    /// Both maps use Destructible.ID as key. An entry in destructibles can outlive its marker, so
    /// every marker lookup is guarded by ContainsKey.
    /// </summary>
    Dictionary<int, HUDEnemyMarker> indics;
    Dictionary<int, Destructible> destructibles;
    List<int> keys;
    int dsAdded = 0;
    int skips = 0;
    float timeLastLocked = 0;
    bool offScreen = false;
    int closestPosIndex = 0;
    Vector3 pos, viewPos, vp;
    int frame = 0;
    RectTransform[] hpRects;
    public Camera cam, uiCam;
    /// <summary>
    /// Creates a marker for a newly spawned unit and records both marker and unit under the unit's
    /// ID; destructibles and keys are first created here.
    /// </summary>
    void onDestructibleSpawned(Destructible d, int lastHit)
    {
        if(indics == null) { indics = new Dictionary<int, HUDEnemyMarker>(); }
        if (destructibles == null) { destructibles = new Dictionary<int, Destructible>(); }
        if (keys == null) { keys = new List<int>(); }
        // The flyer's own unit gets no marker and is not tracked, so it is never a lock candidate;
        // flyer must be assigned before any spawn arrives, since flyer.Me is read here.
        if (d.unitType == UnitType.player && d == flyer.Me) return;
        GameObject go = Instantiate(imgPrefab, transform.position, imgPrefab.transform.rotation);
        // Passing false keeps the prefab's local layout relative to the canvas rather than its
        // world position; SetAsLastSibling makes the marker render above earlier siblings.
        go.transform.SetParent(canvas, false);
        go.transform.localScale = Vector3.one * 0.5f;
        go.transform.SetAsLastSibling();
        HUDEnemyMarker indic = go.GetComponent<HUDEnemyMarker>();
        indic.transform.localPosition = Vector3.zero;
        indic.Anchor.cam = uiCam;
        indic.SetName(d.name, d.nickname);
        indic.SetUnitType(d.unitType);
        indic.Added();
        // IDs must be unique: Dictionary.Add throws on a repeated ID, and by then the marker
        // object already exists.
        indics.Add(d.ID, indic);
        destructibles.Add(d.ID, d);
        dsAdded++;
    }
    /// <summary>
    /// Does nothing for an unknown ID. Only the marker map changes; the caller decides whether the
    /// destructibles entry goes too.
    /// </summary>
    void removeIndic(int id)
    {
        if (!indics.ContainsKey(id)) return;
        indics[id].ClearText();
        indics[id].Remove();
        indics.Remove(id);
    }
    void onDestructibleDestroyed(Destructible d, int lastHit)
    {
        if (d == flyer.Me)
        {
            // Deactivating this object runs OnDisable, which unsubscribes from both events and
            // stops the lock audio; the cleanup below still runs for this call.
            gameObject.SetActive(false);
        }
        if (indics != null && indics.ContainsKey(d.ID))
        {
            removeIndic(d.ID);
        }
        if (destructibles != null && destructibles.ContainsKey(d.ID))
        {
            destructibles.Remove(d.ID);
        }
    }

    private void OnEnable()
    {
        Destructible.Spawned += onDestructibleSpawned;
        Destructible.OnDestroyed += onDestructibleDestroyed;
    }
    void OnDisable()
    {
        Destructible.Spawned -= onDestructibleSpawned;
        Destructible.OnDestroyed -= onDestructibleDestroyed;
        fAudio.Stop();
    }
    [FMODUnity.EventRef]
    public string eLockHit, eLockLoop, eLockLoopWithinRange;
    [SerializeField] FMODUnity.StudioEventEmitter fAudio;
    /// <summary>
    /// Returns a negative, zero or positive value that orders a before b by angle from the flyer's
    /// forward, the shape List.Sort expects.
    /// </summary>
    int compareDist(Destructible a, Destructible b)
    {
        return Vector3.Angle(flyer.Trans.forward, a.transform.position - flyer.transform.position).CompareTo(Vector3.Angle(flyer.Trans.forward, b.transform.position - flyer.transform.position));
    }
    void sortEnemies()
    {
        if (Time.time - timeLastLocked > 0.3F)
        {
            skips = 0;
        }
    }
    /// <summary>
    /// Searches when LockOn was pressed this frame or when nothing is locked, so an empty lock is
    /// retried on every call. Without a camera, flyer or Rewired player, or while the flyer is
    /// jammed, it returns at once and leaves any existing lock in place.
    /// </summary>
    void attemptGetLock()
    {
        if (!cam || !flyer) return;
        if (flyer.Jammed)
        {
            return;
        }
        if (player == null) {
            Debug.Log("AttemptGetLock: playernull");

            return; }
        bool searchGo = player.GetButtonDown("LockOn");
        if (searchGo || !lockedD)
        {
            lClosestPos = Vector2.positiveInfinity;
            lClosestAng = 360;
            lPos = Vector3.zero;
            lViewPos = Vector3.zero;
            lVp = Vector3.zero;
            lVPos = Vector3.zero;
            lDistFromCenter = lastDist =  Mathf.Infinity;
            lClosestPosIndex = -1;

            if (searchGo)
            {
                skips = (skips + 1) % 2;
            }
            float closestAngle = Mathf.Infinity;
            foreach (KeyValuePair<int, Destructible> d in destructibles)
            {
                if (d.Value == null) continue;
                if (!d.Value.RadarVisible) continue;
                if (d.Value.unitType == UnitType.player || d.Value.unitType == UnitType.allies) continue;

                // The z of a screen point is the depth in world units in front of the camera; a
                // negative value means behind it.
                lPos = cam.WorldToScreenPoint(d.Value.transform.position);

                lDistFromCenter = Mathf.Abs(Vector3.Angle(d.Value.transform.position - flyer.Trans.position, flyer.Trans.forward));

                if (lDistFromCenter > targetThresh)
                {
                    continue;
                }
                // A candidate replaces the current pick only if it is nearer both in angle and in
                // depth, so the result depends on iteration order. Example: A at 4° and depth 900
                // is picked first; B at 2° and depth 1200 fails on depth; C at 1° and depth 500
                // wins.
                if (lDistFromCenter < closestAngle && lPos.z >= 0 && lPos.z <= 7000)
                {
                    // The unit already locked is skipped, so pressing LockOn moves to another
                    // candidate; if it is the only candidate, the search finds nothing and the
                    // lock is released below.
                    if (lockedD != d.Value)
                    {
                        if (lPos.z < lastDist)
                        {
                            lClosestPosIndex = d.Key;
                            lastDistFromCenter = lDistFromCenter;
                            lastDist = lPos.z;
                            closestAngle = lDistFromCenter;
                        }
                    }
                }
            }

            // lClosestPosIndex stays -1 when nothing qualified, so this lookup fails and the else
            // branch releases the lock.
            if (destructibles.ContainsKey(lClosestPosIndex))
            {
                timeLastLocked = Time.time;
                lockedD = destructibles[lClosestPosIndex];
                if (lockedOn != null)
                {
                    lockedOn(lockedD);
                }
                FMODUnity.RuntimeManager.PlayOneShot(eLockHit);
            }
            else
            {
                // lockedOn(null) fires only when a lock actually existed (a destroyed unit's too), so
                // listeners don't hear a release on every empty search.
                if (lockedOn != null && !ReferenceEquals(lockedD, null))
                {
                    lockedOn(null);
                } 
                lockedD = null;
                lastDistFromCenter = lastDist = Mathf.Infinity;
            }

        }
    }

    void updateIndicators()
    {
        // Returns early without a flyer, or before the first spawn has created destructibles.
        if (!flyer) return;
        if (!flyer.transform) return;

        int index = 0;
        if (destructibles == null) return;
        if (destructibles.Count > 0)
        {
            foreach (KeyValuePair<int, Destructible> d in destructibles)
            {
                index = d.Key;
                if (indics.ContainsKey(index))
                {
                    // Removing here is allowed because the loop enumerates destructibles, not
                    // indics; the null entry stays in destructibles but is skipped afterwards
                    // because its marker is gone.
                    if(d.Value == null)
                    {
                        removeIndic(index);
                        continue;
                    }

                    // Inactive, disabled or radar-hidden units keep their marker, but it is marked
                    // unavailable and its position is not updated.
                    if (!d.Value.gameObject.activeInHierarchy)
                    {
                        indics[index].SetAvailable(false);
                        continue;
                    }

                    if (!d.Value.enabled)
                    {
                        indics[index].SetAvailable(false);
                        continue;
                    }

                    if (!d.Value.RadarVisible)
                    {
                        indics[index].SetAvailable(false);
                        continue;
                    }

                    // Parks the marker at anchor 2, outside the 0 to 1 range used for other
                    // markers, and makes it transparent.
                    if (d.Value.unitType == UnitType.player && d.Value == flyer.Me)
                    {
                        indics[index].Anchor.horizontalPosition = 2;
                        indics[index].Anchor.verticalPosition = 2;
                        indics[index].SetColor(Color.clear);
                        continue;
                    }
                    pos = cam.WorldToScreenPoint(d.Value.transform.position);
                    viewPos = cam.WorldToViewportPoint(d.Value.transform.position);
                    viewPos = new Vector3(viewPos.x, viewPos.y, 0.0F);

                    indics[index].SetDist(pos.z);
                    // Off screen means outside the viewport square or behind the camera. Example:
                    // viewport (1.2, 0.5) is off screen, and its anchor clamps to (1, 0.5), which
                    // pins the marker to the right edge.
                    if (viewPos.x < 0 || viewPos.x > 1 || viewPos.y < 0 || viewPos.y > 1 || pos.z < 0)
                    {
                        offScreen = true;
                    } else
                    {
                        offScreen = false;
                    }
                    indics[index].SetOffscreen(offScreen);

                    // While jammed, only jammer units are placed; all others are parked at anchor
                    // 2. The continue skips target and lock state for every unit.
                    if (flyer.Jammed)
                    {
                        if (!d.Value.IsJammer)
                        {
                            indics[index].Anchor.horizontalPosition = 2;
                            indics[index].Anchor.verticalPosition = 2;
                        }
                        else
                        {
                            indics[index].Anchor.horizontalPosition = Mathf.Clamp01(viewPos.x);
                            indics[index].Anchor.verticalPosition = Mathf.Clamp01(viewPos.y);
                            indics[index].Anchor.transform.localPosition = new Vector3(indics[index].Anchor.transform.localPosition.x, indics[index].Anchor.transform.localPosition.y, pos.z);
                        }
                        continue;
                    }

                    indics[index].Anchor.horizontalPosition = Mathf.Clamp01(viewPos.x);
                    indics[index].Anchor.verticalPosition = Mathf.Clamp01(viewPos.y);

                    indics[index].SetIsTarget(d.Value.CompareTag("ObjectiveTarget"));
                    if (d.Value == lockedD)
                    {
                        indics[index].SetLocked(true);
                    }
                    else
                    {
                        indics[index].SetLocked(false);
                        indics[index].Refresh();
                    }
                }
            }
        } else
        {
            Debug.Log("No destructibles");
        }
        
        if (lockedD)
        {
            // The line is shown only when the locked unit is within 3000 units and in front of the
            // flyer, meaning positive local z.
            if (Mathf.Abs((lockedD.Trans.position - flyer.Trans.position).magnitude) < 3000 && flyer.Trans.InverseTransformPoint(lockedD.Trans.position).z > 0)
            {
                lineToTarget.enabled = true;
                Vector3[] points = new Vector3[2];

                if(Vector3.Angle(lockedD.Trans.position - flyer.Trans.position, flyer.Trans.forward) < targetThresh)
                {
                    inLockRange = true;
                } else
                {
                    inLockRange = false;
                }

                points[0] = lineToTarget.transform.position;
                // Without a marker the second point stays at the origin; otherwise its z is forced
                // to 0.
                if (indics.ContainsKey(lockedD.ID))
                {
                    points[1] = new Vector3(indics[lockedD.ID].gameObject.transform.position.x, indics[lockedD.ID].gameObject.transform.position.y, 0);
                    indics[lockedD.ID].SetInRange(true);
                }
                lineToTarget.SetPositions(points);
            }
            else
            {
                inLockRange = false;
                lineToTarget.enabled = false;
                if (indics.ContainsKey(lockedD.ID))
                {
                    indics[lockedD.ID].SetInRange(false);
                }
            }

            if (indics.ContainsKey(lockedD.ID))
            {
                indics[lockedD.ID].Refresh();
            }
        }
        else
        {
            // No lock, or the locked unit was destroyed: no line and nothing in range.
            inLockRange = false;
            lineToTarget.enabled = false;
        }

        // The search runs after the line and range state are set, so a lock gained here only shows
        // on the next call.
        attemptGetLock();
    }
    void Start()
    {
        // id is never assigned in this class, so this fetches Rewired player 0.
        player = ReInput.players.GetPlayer(id);
        // NPCManager's handler adds this instance to the list it drives from LateUpdate.
        Register?.Invoke(this);
    }
    private void Awake()
    {
        indics = new Dictionary<int, HUDEnemyMarker>();
    }
    private IEnumerator latestUpdate()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();
            frame++;
        }
    }
    bool lastInRange;
    public void UpdateMe()
    {
        // The snapshot is taken before updateIndicators so the change event fires once per
        // transition and carries the new value.
        lastInRange = inLockRange;
        updateIndicators();

        if(lastInRange != inLockRange)
        {
            enteredExitedRange?.Invoke(inLockRange);
        }

        if (!flyer) return;
        if (lockedD)
        {
            Vector3 localPos = flyer.Trans.InverseTransformPoint(lockedD.Trans.position);
            float angleToTarget = Vector3.Angle(lockedD.Trans.position - flyer.Trans.position, flyer.transform.forward);
            // A loop plays only while the lock is within targetThresh and 0 < local z < Range;
            // otherwise any playing loop is stopped.
            if (angleToTarget < targetThresh && localPos.z < Range && localPos.z > 0)
            {
                // With the field defaults (Range 3000, targetThresh 5), every lock that passes the
                // outer test also passes this one, so the within-range loop is chosen.
                if (localPos.z < 3000 && angleToTarget < 15)
                {
                    // Switching events stops the emitter, starts the new event and returns; on
                    // later calls with the same event, the emitter is only restarted if it has
                    // stopped playing.
                    if (fAudio.Event != eLockLoopWithinRange)
                    {
                        fAudio.Event = eLockLoopWithinRange;
                        fAudio.Stop();
                        fAudio.Play(true);
                        return;
                    }
                    if (!fAudio.IsPlaying())
                    {
                        fAudio.Play(false);
                        return;
                    }
                }
                else
                {
                    if (fAudio.Event != eLockLoop)
                    {
                        fAudio.Event = eLockLoop;
                        fAudio.Stop();
                        fAudio.Play(true);
                        return;
                    }
                    if (!fAudio.IsPlaying())
                    {
                        fAudio.Play(false);
                        return;
                    }
                }
            }
            else if (fAudio.IsPlaying())
            {
                fAudio.Stop();
                return;
            }
        }
        else if (fAudio.IsPlaying())
        {
            fAudio.Stop();
        }
    }

    public IndicatorVisualizer()
    {
        
    }

    /// <summary>
    /// attemptGetLock passes null when a lock is released.
    /// </summary>
    public delegate void LockOnHandler(Destructible d);
    public delegate void RangeHandler(bool inRange);
    public delegate void Registrar(IndicatorVisualizer i);
}
