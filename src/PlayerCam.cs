/*
 * Positions and aims a camera around the player craft on every LateUpdate. It picks between a
 * chase view driven by followCam2, a cockpit view that only rotates the camera, and a fixed
 * look-at once the player is dead or done. ToggleCamMode sets the parent: player.Trans for cockpit
 * or rotRoot for chase. followCam2 then moves the camera's local position while rotating rotRoot,
 * so the final view comes from both transforms together. Handlers hooked up in OnEnable and Start
 * swap sky materials, switch post-processing, and move the camera to a wreck viewpoint when the
 * player is destroyed.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using FMOD;
using FMODUnity;

public class PlayerCam : Submersible
{
    /// <summary>
    /// The fh fields are used only by followCam's last-level branch before the player's first
    /// update, and that branch animates the distance and height over time.
    /// </summary>
    [SerializeField]
    float fhFollowDist = 250f;
    [SerializeField]
    float fhFollowHeight = 5f;
    [SerializeField]
    float fhLookDist = 50f;
    [SerializeField]
    float fhLookHeight;

    [SerializeField]
    private Material skyUnder;
    [SerializeField]
    private Material skySky;

    public Skybox skybox;

    public PlayerFlyer player;
    public Transform rotRoot;
    public Camera cam;
    public float followDist;
    public float followHeight;
    public bool follow;
    public bool done;

    private float heightFactor = 1f;
    private float distFactor = 1f;
    [SerializeField]
    private PostProcessLayer ppl;
    [SerializeField]
    private StudioListener listener;

    private Transform trans;

    public void SetWaterStatus(bool above)
    {
        // Takes effect only when called, so skies replaced through SetSkies show up at the next
        // water crossing.
        skybox.material = above ? skySky : skyUnder;

    }
    public void ToggleCamMode(bool firstPerson)
    {
        // Resetting local angles drops any rotation carried over from the previous parent.
        trans.parent = firstPerson ? player.Trans : rotRoot;
        follow = !firstPerson;
        trans.localEulerAngles = Vector3.zero;
    }
    private void followCam()
    {
        if (!player)
            return;
        // Player look direction effects.
        heightFactor = Mathf.Lerp(heightFactor, -Mathf.Clamp(-player.Pitch, -1f, 1f), Time.deltaTime * 4f);
        distFactor = Mathf.Lerp(distFactor, player.Throttle, Time.deltaTime * 4f);

        roll = 0f;
        // The height is followHeight plus up to 2 units from pitch, measured along the player's
        // up. The behind vector is swung 5 degrees per unit of yaw around that up axis.
        posOffs = (followHeight + heightFactor * 2f) * player.Trans.up + Quaternion.AngleAxis(5f * player.Yaw, player.Trans.up) * -player.Trans.forward
                * (followDist + distFactor * 2f);

        if (GameMaster.Instance.LastLevel && !player.ReceivedFirstUpdate)
        {
            // After 30.5 seconds awake, the camera glides from 250 units ahead toward 15 ahead and
            // sinks toward 44 units below the player.
            if (Time.time - player.TimeAwoken > 30.5f)
            {
                fhFollowDist = Mathf.Lerp(fhFollowDist, 15f, 2 * Time.deltaTime);
                fhFollowHeight = Mathf.Lerp(fhFollowHeight, -44f, Time.deltaTime);
            }

            nextPos = player.Trans.position
                      + player.Trans.forward * fhFollowDist
                      + player.Trans.up * fhFollowHeight;
        }
        else
        {
            // Look input orbits the offset point around the player, by up to 90 degrees about its
            // right axis and 180 degrees about its up axis.
            nextPos = Consts.RotatePointAroundPivot(posOffs + player.Trans.position, player.Trans.position,
                player.Trans.right * 90f * player.Look.y + player.Trans.up * 180f * -player.Look.x);
        }

        bool lookCondition = Mathf.Abs(player.Look.magnitude) > 0.2f;
        lookOffs = lookCondition ? 0f : 0f;
        // Look input above 0.2 pulls the aim point from 100 units ahead of the player in to 10.
        lookDist = Mathf.Lerp(lookDist, lookCondition ? 10f : 100f, Time.deltaTime * 10f);

        if (GameMaster.Instance.LastLevel && !player.ReceivedFirstUpdate)
        {
            // Aims from nextPos at a point fhLookDist ahead of the player.
            nextRot = Quaternion.LookRotation(
                player.Trans.position - (nextPos - player.Trans.forward * fhLookDist)
                , player.Trans.up);
        }
        else
        {
            nextRot = Quaternion.LookRotation
                (player.Trans.position
                 + player.Trans.up * lookOffs
                 + player.Trans.forward * lookDist
                 - nextPos, player.Trans.up);
        }

        nextRot *= Quaternion.Euler(0f, 0f, roll * (lookCondition ? 0f : 35f));

        // Casts from the current camera position toward the target, 1 unit past it, with the given
        // layer mask. On a hit the camera stops 2 units off the surface instead of passing through
        // it.
        if (Physics.Raycast(trans.position, nextPos - trans.position, out var hit, (nextPos - trans.position).magnitude + 1f, 512))
        {
            nextPos = hit.point + hit.normal * 2f;
        }

        trans.SetPositionAndRotation(nextPos, nextRot);
    }

    private void followCam2()
    {
        if (!player)
            return;
        // Player look direction effects.
        heightFactor = Mathf.Lerp(heightFactor, -Mathf.Clamp(-player.Pitch, -1f, 1f) + heightExtra, Time.deltaTime * 4f);
        distFactor = Mathf.Lerp(distFactor, player.Throttle + distExtra, Time.deltaTime * 4f);

        roll = 0f;
        // This offset is in rotRoot's local space, so it uses the fixed up and forward axes.
        // Distance grows with Look.y and doubles within 0.3 seconds of a boost; with distFactor 1,
        // no look and no boost, it is followDist + 2.
        posOffs = (followHeight + heightFactor * 2f) * Vector3.up + Quaternion.AngleAxis(5f * player.Yaw - 5f * player.Roll, player.Trans.up) * -Vector3.forward
                * (followDist + distFactor
                               * (2f + player.Look.y * 1.25f) * (Time.time - player.TimeLastBoosted < 0.3f ? 2f : 1f));
        // Adjust flying cam position.
        trans.localPosition = Vector3.Lerp(trans.localPosition, posOffs + (player.ReceivedFirstUpdate ? Vector3.zero : -Vector3.forward * 5f), Time.deltaTime * 5f);

        // Adjust flying cam rotation.
        roll = Mathf.Lerp(roll, -30f * player.Roll, 3f * Time.deltaTime);
        // Before the first update, input is scaled by 0.1, so the view stays near a pitch of 90 +
        // lookInc and a yaw of 180.
        look = player.ReceivedFirstUpdate ? new Vector2(Mathf.Lerp(look.x, player.Look.y * 90f, Time.deltaTime * 15f),
                                    Mathf.Lerp(look.y, player.Look.x * 180f, Time.deltaTime * 30f))
            : new Vector2(Mathf.Lerp(look.x, player.Look.y * 0.1f + 90f + lookInc, Time.deltaTime * 15f),
                         Mathf.Lerp(look.y, player.Look.x * 0.1f + 180f, Time.deltaTime * 30f));

        // On the last level this waits 30 seconds after Start; elsewhere it runs at once. The rate
        // falls from 35 to 0 over 5 seconds, so lookInc settles near -87.5 and pitch eases from 90
        // to about 2.5.
        if (GameMaster.Instance.LastLevel && (Time.time - timeStart > 30f) || !GameMaster.Instance.LastLevel)
        {
            lookInc -= Mathf.Clamp((35f - lookIncDX), 0, 35f) * Time.deltaTime;
            lookIncDX += 7f * Time.deltaTime;
        }
        rotRoot.localEulerAngles = new Vector3(look.x + lookExtraX, look.y + lookExtraY, 0);
    }

    private void cockpitCam()
    {
        trans.localEulerAngles = new Vector3(Consts.Remap(-player.Look.y, -1f, 1f, -90f, 90f),
                                              Consts.Remap(player.Look.x, -1f, 1f, -90f, 90f),
                                              0f);
    }

    private void MissionController_MissionComplete(bool succeeded)
    {

    }

    private void MissionController_SetSkies(Material submerged, Material above)
    {
        // A null material keeps the current one.
        if (submerged)
            skyUnder = submerged;
        if (above)
            skySky = above;
    }

    private void OnEnable()
    {
        // Every subscription here is removed in OnDisable.
        MissionController.ObjectiveUpdate += MissionController_ObjectiveUpdate;
        MissionController.MissionComplete += MissionController_MissionComplete;
        MissionController.SetSkies += MissionController_SetSkies;
        GameMaster.SetPP += GameMaster_SetPP;
    }

    private void GameMaster_SetPP(bool b)
    {
        // LateUpdate re-applies GameMaster.Instance.PPOn every frame, which can override this
        // value.
        ppl.enabled = b;
    }

    private void MissionController_ObjectiveUpdate(int objectiveID, MissionObjective obj)
    {
        if (GameMaster.Instance.LastLevel)
        {

        }
    }

    private void OnDisable()
    {
        MissionController.ObjectiveUpdate -= MissionController_ObjectiveUpdate;
        MissionController.MissionComplete -= MissionController_MissionComplete;
        MissionController.SetSkies -= MissionController_SetSkies;
        GameMaster.SetPP -= GameMaster_SetPP;
    }

    private void Awake()
    {
        trans = transform;
        trans.parent = rotRoot;
        // The follow value is passed as ToggleCamMode's firstPerson flag, and follow is then set
        // to its negation.
        ToggleCamMode(follow);
        cam.layerCullSpherical = true;
    }

    private float timeStart;
    private void Start()
    {
        // followCam2 uses this as the start of the last level's 30-second delay.
        timeStart = Time.time;
        player.Me.onDestroyed += Me_onDestroyed;
        Breached += PlayerCam_Breached;
        cam.depthTextureMode = DepthTextureMode.Depth;
    }

    private void PlayerCam_Breached(bool toSurface)
    {
        SetWaterStatus(toSurface);
    }

    private void Me_onDestroyed(Destructible d, int lastHitLayer)
    {
        // With dead set, LateUpdate only keeps the camera looking at the player.
        dead = true;

        trans.parent = null;
        // Random.Range with ints excludes the maximum, so yaw steps of 5 give -25 to 20 degrees
        // and tilt steps of 15 give -75 to 60 degrees. The point sits 300 units ahead of the
        // player and 50 to 250 units up.
        Vector3 wreckPos = player.Trans.position + Quaternion.AngleAxis(UnityEngine.Random.Range(-5, 5) * 5f, player.Trans.up) * player.Trans.forward * 300f
                        + Quaternion.AngleAxis(UnityEngine.Random.Range(-5, 5) * 15f, player.Trans.right) * player.Trans.up * UnityEngine.Random.Range(50f, 250f);
        // If geometry blocks the path, the camera stays 100 units off the hit surface.
        if (Physics.Raycast(trans.position, wreckPos - trans.position, out var hit, (wreckPos - trans.position).magnitude, 512))
        {
            wreckPos = hit.point + hit.normal * 100f;
        }
        trans.position = wreckPos;
    }

    float roll;
    float lookOffs;
    float lookDist;
    Vector3 nextPos;
    Vector3 posOffs;
    Quaternion nextRot;

    private void LateUpdate()
    {
        // trans is assigned in Awake.
        if (!trans)
        {
            return;
        }

        if (dead || done)
        {
            if (player)
                trans.LookAt(player.Trans.position);
            return;
        }

        // Sit mode drifts toward the player with a Lerp factor of deltaTime and keeps looking at
        // it.
        if (follow) { if (sit) { trans.position = Vector3.Lerp(trans.position, player.Trans.position, Time.deltaTime); trans.LookAt(player.Trans); } else followCam2(); } else cockpitCam();

        if (ppl)
            ppl.enabled = GameMaster.Instance.PPOn;
        // Held keys change the offsets by 50 units or degrees per second.
        if (GameMaster.Instance.trailerMode)
        {
            if (Input.GetKey(KeyCode.RightBracket))
                distExtra += Time.deltaTime * 50f;
            if (Input.GetKey(KeyCode.LeftBracket))
                distExtra -= Time.deltaTime * 50f;

            if (Input.GetKey(KeyCode.Keypad8))
                heightExtra += Time.deltaTime * 50f;
            if (Input.GetKey(KeyCode.Keypad2))
                heightExtra -= Time.deltaTime * 50f;

            if (Input.GetKey(KeyCode.Alpha0))
                lookExtraY += 50f * Time.deltaTime;
            if (Input.GetKey(KeyCode.Alpha9))
                lookExtraX += 50f * Time.deltaTime;

            if (Input.GetKeyDown(KeyCode.S))
            {
                // Entering sit mode detaches the camera and jumps it 500 units along the player's
                // forward. Leaving it restores the chase parent through ToggleCamMode(false).
                sit = !sit;

                if (sit)
                {
                    trans.parent = null;

                    trans.position += player.Trans.forward * 500;
                }
                else
                {
                    ToggleCamMode(false);
                }
            }

        }

    }
    /// <summary>
    /// Changed only by trailer-mode keys and read by followCam2.
    /// </summary>
    float distExtra;
    float heightExtra;

    float lookExtraY;
    float lookExtraX;
    Vector2 look;
    float lookInc;
    float lookIncDX;

    bool sit;
    bool dead;
}
