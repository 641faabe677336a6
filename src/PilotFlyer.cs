/*
 * Turns a six-DOF flyer into an AI pilot by feeding it simulated pitch, roll and throttle inputs.
 * Each UpdateMe first picks a target: the patrol target for an ally that is far from it, otherwise
 * the locker's target, with a nav-path node overriding both. The angle to that target becomes the
 * inputs, and shooter 0 fires when the target sits in a window ahead. With no target, the flyer
 * steers toward a patrol point. Awake and Start load HP and stats from an assigned pilot or ship.
 */
using UnityEngine;

/// <summary>
/// Unlike the other SFCFlyer, this script uses a similar 6 dof controller as the player
/// and is designed to fly on certain points via a navmesh
/// This will also be used for wingmen so there's a bit of extra overhead around that
/// </summary>
public class PilotFlyer : EnemyBase
{
    [SerializeField] private SixDOFFlyer flyer;
    [SerializeField] private DisplayRoot display;

    [SerializeField] private Pilot pilotToSet;
    private Pilot pilot;
    [SerializeField] private bool isAce;

    // This will be used for the very first enemy encounter.
    // So ever so slightly shift the time the enemy AI can see the player
    [SerializeField] private bool firstLevel = false;

    [SerializeField] private Transform target;
    [SerializeField] private Vector3 patrolDists = Vector3.one * 5000f;
    [SerializeField] private Transform patrolTarget;
    private Vector3 targetPoint;
    private int frame;

    // Player Input is simulated starting
    private float rollAmt;
    private float pitchAmt;
    // Player Input is simulated ending

    private float timeSpawned;

    private float vulnerableTime = 3f;
    private float turnTime = 0f; // if this is negative, then the flyer will hang back for a second. That's when they're vulnerable

    [SerializeField] private ShipStats shipToSet;
    [SerializeField] private float statModifier = -1f;

    #region Events
    public delegate void PilotKiller(Pilot killed);
    public static event PilotKiller PilotKilled;
    #endregion

    private float timeLastUpdateTarget;
    private bool followingPath;
    private Vector3 targetInvTransPos;

    #region Properties
    public Pilot GetPilot => pilot;
    #endregion

    /// <summary>
    /// The object takes the model name only when no pilot was assigned in the inspector.
    /// </summary>
    public void SetStats(ShipStats s, float overallDiffModifier = 1f)
    {
        shipStats = s;
        flyer.ApplyStats(s, overallDiffModifier);

        if (pilotToSet == null) name = s.ModelName;

        if (display)
        {
            display.SetShip(this);
            display.SetDisplay(shipStats.Display);
        }
    }
    /// <summary>
    /// Weapon slot 0 sets the primary shooter and slot 1 the secondary. WeaponID indexes shooters,
    /// and Ammo fills both the current ammo and the capacity. Slot 2 and any higher slot change
    /// nothing.
    /// </summary>
    public void ApplyLoadout(Loadout l)
    {
        for (int i = 0; i < l.Weapons.Length; i++)
        {
            LoadoutItem wep = l.Weapons[i];

            switch (i)
            {
                case 2:
                    continue;
                case 0:
                    primaryShooter = wep.WeaponID;
                    shooters[primaryShooter].Ammo = wep.Ammo;
                    shooters[primaryShooter].Capacity = wep.Ammo;
                    continue;
                case 1:
                    secondaryShooter = wep.WeaponID;
                    shooters[secondaryShooter].Ammo = wep.Ammo;
                    shooters[secondaryShooter].Capacity = wep.Ammo;
                    continue;
            }
        }

    }
    /// <summary>
    /// Sets the EnemyBase fields that MaxIndependentRange and TargetPref expose.
    /// </summary>
    public void SetWingmanStats(float independence, TargetType[] allowedTargets)
    {
        independentRange = independence;
        targetPreference = allowedTargets;
    }
    /// <summary>
    /// Missing or dead pilots are ignored. XP of 100 or more makes an ace. Allies get 75 + 0.4 × XP
    /// HP and others only 0.4 × XP, so XP 150 gives an ally 135 HP and an enemy 60.
    /// </summary>
    public void SetPilot(Pilot p)
    {
        if (!p) return;
        if (!p.Alive) return;

        pilot = p;
        SetAceStatus(p.XP >= 100, p.Callsign);

        if (me.unitType == UnitType.allies) me.SetHP(75 + (int)(p.XP * .4f));
        else me.SetHP((int)(p.XP * .4f));
    }
    /// <summary>
    /// The point value is set to 500 whether or not the pilot is an ace.
    /// </summary>
    public void SetAceStatus(bool ace, string nick = "")
    {
        isAce = ace;
        me.nickname = nick;
        me.SetPointValue(500);
    }
    public void SetPatrolTarget(Transform t) => patrolTarget = t;
    public void SetPatrolDists(Vector3 p) => patrolDists = p;
    public override void UpdateMe()
    {
        base.UpdateMe();

        displayBreachFX();

        if (!me.Trans) return;
        frame++;

        // turnTime counts up to 1 for aces or to vulnerableTime for others, then resets to -3 or
        // -0.85, and a new vulnerableTime of 2–5 s is drawn. While turnTime is negative the flyer
        // homes on its target. An ace homes for 3 s and then drifts for 1 s.
        turnTime += Time.deltaTime;

        if(turnTime > (isAce ? 1f : vulnerableTime))
        {
            turnTime = isAce ? -3f : -.85f;
            vulnerableTime = Random.Range(2f, 5f);
        }

        #region Determine Target
        Vector3 pointDir = Vector3.zero;

        // An ally more than 1000 units from its patrol target flies back to it. Closer than that,
        // it takes the locker's target.
        if (me.unitType == UnitType.allies && patrolTarget != null)
        {
            pointDir = patrolTarget.position - me.Trans.position;
            if (Mathf.Abs(pointDir.magnitude) > 1000)
            {
                target = patrolTarget;
            }
            else
            {
                target = locker.Target ? locker.Target.transform : null;
            }
        }
        else
        {
            target = locker.Target ? locker.Target.transform : null;
        }

        // A goal with a non-empty path clears the locker and makes the current path node the
        // target, so following the path wins over combat.
        if (space.Goal != null)
        {
            if (space.Path != null)
            {
                if (space.Path.Count > 0)
                {
                    followingPath = true;
                    locker.SetTarget(null);
                }
                else
                {
                    followingPath = false;
                }

                if (space.Path.Count > 0 && space.CurrentTarget)
                {
                    target = space.CurrentTarget.transform;
                }
            }
            else
            {
                followingPath = false;
            }
        }
        else
        {
            followingPath = false;
        }
        #endregion

        // No input is set until 10 s after spawn, or 20 s when firstLevel is set.
        if (Time.time - timeSpawned > (firstLevel ? 20f : 10f))
        {
            if (target)
            {
                if (followingPath)
                {
                    /// Follow my own navigation mesh instead of letting unity's agent do it.
                    targetPoint = target.position + (Random.insideUnitSphere * Random.value * 25f) + (target.forward * 500f);

                    // The signed angles about the right and up axes are mapped from ±180 degrees
                    // onto ±1. Combat below maps from ±90 instead.
                    pitchAmt = Consts.Remap(Vector3.SignedAngle(targetPoint - Trans.position, Trans.forward, Trans.right), -180, 180, -1, 1);
                    rollAmt = Consts.Remap(Vector3.SignedAngle(targetPoint - Trans.position, Trans.forward, Trans.up), -180, 180, -1, 1);
                }
                else
                {
                    // Enemies refresh the aim point at most every 2 s, and allies do so every
                    // frame. The point is jittered by up to 25 units and led 500 units along the
                    // target's forward.
                    if (Time.time - timeLastUpdateTarget > 2f  || me.unitType == UnitType.allies)
                    {
                        targetPoint = target.position + (Random.insideUnitSphere * Random.value * 25f) + (target.forward * 500f);

                        // If no patrolTarget is set, losing the target leaves the flyer steering
                        // at this last aim point.
                        patrolPoint = targetPoint;
                        timeLastUpdateTarget = Time.time;
                    }

                    // While homing, the flyer steers at the aim point plus 1000 × the scraping
                    // offset. Otherwise a scraping flyer steers 250 units ahead plus that offset,
                    // and any other flyer gets only small random wobble.
                    if (turnTime < 0f)
                    {
                        pitchAmt = Consts.Remap(Vector3.SignedAngle(targetPoint + (flyer.ScrapingOffset * 1000f) - Trans.position, Trans.forward, Trans.right), -90f, 90f, -1, 1);
                        rollAmt = Consts.Remap(Vector3.SignedAngle(targetPoint + (flyer.ScrapingOffset * 1000f) - Trans.position, Trans.forward, Trans.up), -90f, 90f, -1, 1);
                    }
                    else if (flyer.Scraping)
                    {
                        pitchAmt = Consts.Remap(Vector3.SignedAngle(transform.position + transform.forward * 250f + (flyer.ScrapingOffset * 1000f) - Trans.position, Trans.forward, Trans.right), -90f, 90f, -1, 1);
                        rollAmt = Consts.Remap(Vector3.SignedAngle(transform.position + transform.forward * 250f + (flyer.ScrapingOffset * 1000f) - Trans.position, Trans.forward, Trans.up), -90f, 90f, -1, 1);
                    }
                    else
                    {
                        pitchAmt = Random.Range(-.1f, .1f);
                        rollAmt = Random.Range(-.1f, .1f);
                    }
                }

                // Throttle is the sum of two random values clamped to 0..1, so it is at full half
                // the time. The last argument is true while the flyer is above y = 0.
                flyer.SetInput(Mathf.Clamp(Random.value + (Random.value * 1f), 0f, 1f), 0f, pitchAmt, 0f, rollAmt, false, transform.position.y > 0f);

                targetInvTransPos = transform.InverseTransformPoint(targetPoint);

                if (!missionComplete)
                {
                    // The aim point must be in front of the flyer and within 300 local units
                    // sideways and vertically.
                    if (targetInvTransPos.z > 0f && Mathf.Abs(targetInvTransPos.x) < 300f && Mathf.Abs(targetInvTransPos.y) < 300f)
                    {
                        // && binds tighter than ||. Allies not chasing their patrol target fire on
                        // 30% of frames, and enemies on 15%, or 22.5% for aces.
                        if (me.unitType == UnitType.allies && target != patrolTarget && Random.value < .3f || me.unitType == UnitType.enemy && Random.value < .15f * (isAce ? 1.5f : 1f))
                        {
                            shooters[0].target = target;
                            Shoot(0);
                        }
                    }
                }
            }
            else
            {
                // Enemies pick a new point within ±patrolDists on x and z around the patrol target
                // every frame. Allies head straight for it.
                if (patrolTarget)
                {
                    if (me.unitType == UnitType.enemy)
                    {
                        SetPatrolPoint(patrolTarget.position + new Vector3(Random.Range(-1f, 1f) * patrolDists.x, 0, Random.Range(-1f, 1f) * patrolDists.z));
                    }
                    else
                    {
                        SetPatrolPoint(patrolTarget.position);
                    }
                }

                // Here the scraping offset is added unscaled, unlike the ×1000 used while homing.
                pitchAmt = Consts.Remap(Vector3.SignedAngle(patrolPoint + flyer.ScrapingOffset - Trans.position, Trans.forward, Trans.right), -90f, 90f, -1, 1);
                rollAmt = Consts.Remap(Vector3.SignedAngle(patrolPoint + flyer.ScrapingOffset - Trans.position, Trans.forward, Trans.up), -90f, 90f, -1, 1);

                // Same feature as the flyers, but this one wont depress
                flyer.SetInput(Mathf.Clamp((Random.value + Random.value) * (Submersed ? 1f : 0f), 0f, 1f) * (1f - Mathf.Abs(Vector3.Dot(Trans.forward, Vector3.up))),
                    0f,
                    Mathf.Clamp(pitchAmt, -1f, 1f) * .85f,
                    0f,
                    Mathf.Clamp(rollAmt, -1f, 1f) * .85f,
                    false,
                    Submersed);
            }
        }

        // Runs every UpdateMe, even during the spawn delay.
        flyer.Fly(false);
    }

    /// <summary>
    /// A dead preset pilot disables the object before Start.
    /// </summary>
    private void Awake()
    {
        /// If we spawn in a pilot from the team files, initialize pilot
        /// If it's dead, just kill yourself
        if (pilotToSet != null)
        {
            if (!pilotToSet.Alive)
            {
                gameObject.SetActive(false);
                return;
            }

            SetPilot(pilotToSet);
        }
    }

    /// <summary>
    /// Ship stats come from the pilot's ship choice at a modifier of 1, otherwise from shipToSet or
    /// ship 0. A statModifier of -1 means 0.85 is used.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        timeSpawned = Time.time;
        patrolPoint = transform.position;

        me.onDestroyed += Me_onDestroyed;

        /// If we've spawned in a pilot. Initialize based off of their ship details
        /// if we don't have a pilot, but ship, use that ship
        if (pilotToSet != null) SetStats(GameMaster.Instance.Ships[pilotToSet.ShipChoice]);
        else
        {
            if (shipToSet != null)
            {
                SetStats(shipToSet, statModifier == -1f ? .85f : statModifier);
            }
            else SetStats(GameMaster.Instance.Ships[0], statModifier == -1f ? .85f : statModifier);
        }
    }

    private void Me_onDestroyed(Destructible d, int lastHitLayer)
    {
        // Only a pilot assigned in the inspector is reported, and only when the last hit came from
        // layer 10 or 11.
        if(pilotToSet != null)
        {
            if(lastHitLayer == 10 || lastHitLayer == 11)
            {
                PilotKilled?.Invoke(pilotToSet);
            }
        }
    }

    /// <summary>
    /// Hooks for an outside caller to drive flight and steering. LateUpdate also steers every frame
    /// on its own.
    /// </summary>
    public void FixedTic() => flyer.Fly(false);
    public void LateTic() => flyer.Steer(false);
    private void LateUpdate()
    {
        flyer.Steer(false);
    }
}
