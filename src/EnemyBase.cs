using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Units that are controlled by AI should inherit from this class
/// This should have all the functions that the AI needs to operate, from shooting and switching targets from number 3 or down
/// Inheritance is needed for the the Manager to treat all enemies as the same type (public List<EnemyBase> AllEnemies)
/// so that the manager can syncronize functionality from the top down
/// That way, for example, if we're in "gameplay" mode (they should not all be active at the same time)
/// Than this switch can be located in one location and passed down (without the use of for loops) to other classes
/// </summary>
[RequireComponent(typeof(EnemyLocker))]
[RequireComponent(typeof(Destructible))]
[RequireComponent(typeof(NavSpaceAgent))]
[RequireComponent(typeof(Submersible))]
public class EnemyBase : Submersible
{
    private List<Destructible> players;
    protected ShipStats shipStats;
    protected float independentRange = 5000f;

    [SerializeField] protected Destructible me;
    protected NavSpaceAgent space;
    [SerializeField] protected Shooter[] shooters;
    [SerializeField] public EnemyLocker locker;
    protected int primaryShooter = 0;
    protected int secondaryShooter = 1;
    protected bool jammed;

    [SerializeField] private ParticleSystem surfaceBreakFX;
    public bool SelfLock;
    protected Vector3 patrolPoint;
    [SerializeField] private Paintjob paintjobToApply = Paintjob.none; // this is for paintjob purposes
    [SerializeField] private List<Renderer> paintjobElligbleRenderers;

    /// This will determine which weapons will do what damage to and what layer bullets spawn in, depending on the controller's side
    /// This is the TagID that is in the tags and layers
    /// Player base = 9, PlayerImpact = 10, Allies = 11, AlliesImpact = 12, enemy = 13, enemyimpact = 14
    [SerializeField] private int weaponLayer;
    protected TargetType[] targetPreference;

    #region Depth Stuff
    /// This is separate from relativeWorldHeight because that number is only for when the player is above water
    /// This depth is relative to when they're under water and then relative to the height
    protected float depth;
    private int hullIntegrity = 10; // for now the ship can take 10 seconds of depth damage exactly
    private float depthFrame;
    private float timeBelowMaxDepth;
    #endregion
    #region Events
    public delegate void Registrar(EnemyBase e);
    /// <summary>
    /// Subscribers get each enemy in its Start, after the base object is set up but before space is
    /// fetched.
    /// </summary>
    public static event Registrar Register;
    #endregion
    protected bool missionComplete;

    #region Properties
    public List<Destructible> Players { get => players; set => players = value; }
    public Destructible Me => me;
    public Transform Trans { get { if (!me) return null; return me.Trans; } }
    public Shooter[] Shooters => shooters;
    public int CurrentHullIntegrity => hullIntegrity;
    public bool Jammed => jammed;
    public NavSpace CurrentSpace => space == null ? null : space.Space;
    public NavSpace Goal => space == null ? null : space.Goal;
    public float MaxIndependentRange => independentRange;
    public TargetType[] TargetPref => targetPreference;
    #endregion

    #region Actions
    public void SetPatrolPoint(Vector3 p) => patrolPoint = p;

    /// <summary>
    /// Every newly added renderer triggers a re-apply of the paintjob across all the listed
    /// renderers.
    /// </summary>
    public void AddPaintjobElligibleRenderers(Renderer r)
    {
        if (paintjobElligbleRenderers == null) paintjobElligbleRenderers = new List<Renderer>();

        paintjobElligbleRenderers.Add(r);

        // If we just add a new renderer, we should attempt to apply the paintjob
        applyPaintjob(paintjobToApply);
    }

    private void applyPaintjob(Paintjob pj = Paintjob.none)
    {
        // Passing none falls back to the serialized paintjob; if that is also none, the renderers
        // are left untouched.
        if (pj == Paintjob.none) pj = paintjobToApply;
        // If we're useing the inspector. The skin will already be set.
        if (pj == Paintjob.none) return;
        // if we're attempting to apply the paintjob in the inspector, use the paintjob in the scrpt that's currently selected
        int pjInt = (int)pj;

        if (GameMaster.Instance.Paintjobs.Length != 0)
        {
            // Paintjob enum values index straight into GameMaster's material array, so the enum
            // order must match that array.
            if (pjInt < GameMaster.Instance.Paintjobs.Length)
            {
                if (paintjobElligbleRenderers.Count > 0)
                {
                    for (int i = 0; i < paintjobElligbleRenderers.Count; i++)
                    {
                        Material[] currentMats = paintjobElligbleRenderers[i].sharedMaterials;
                        // Only the first material slot is replaced, and the change goes to
                        // sharedMaterials, which affects every renderer sharing that material.
                        currentMats[0] = GameMaster.Instance.Paintjobs[pjInt];
                        paintjobElligbleRenderers[i].sharedMaterials = currentMats;
                    }
                }
            }
        }
    }

    public virtual void Shoot(int id)
    {
        if (shooters == null) return;
        // The id is clamped, so an out-of-range id fires the first or last shooter instead. An
        // empty array gives -1 and fails here.
        id = Mathf.Clamp(id, 0, shooters.Length - 1);
        shooters[id].Shoot();
    }

    /// <summary>
    /// This is the ENTIRE point of the world in enemyBase. In HHW We have navmesh space objects
    /// that are supposed to smoothly and seamlessly connect but their inconsistent transform positions cause breakage
    /// This will be a key part as to how I can use Unity's nav mesh for smoother flying, but still guide the
    /// aircraft using the system I made
    /// </summary>
    /// <param name="destination"></param>
    public void RecalculatePath(NavSpace destination)
    {
        // An agent that has not been fetched yet, before Start, makes this a no-op.
        if (space == null) return;
        space.Goal = destination;
        space.RecalculatePath();
    }
    /// <summary>
    /// This will translate the weapons to their layers. Since projectile layers depend on who shot them
    /// It's easier to just apply the appropriate layers on entering a scene rather than what they were initialized with
    /// </summary>
    /// <param name="newLayer"></param>
    public void SetWeaponLayer(int newLayer)
    {
        weaponLayer = newLayer;

        if (shooters != null && shooters.Length > 0)
        {
            foreach (Shooter shooter in shooters)
            {
                shooter.layer = weaponLayer;
            }
        }
    }
    #endregion

    #region Private
    protected virtual void playDepthFX() { }
    protected virtual void playDepthWarningFX() { }
    protected virtual void stopDepthFX() { }
    protected virtual void appyDepthDamage()
    {
        if (depth > shipStats.MaxDepth)
        {
            playDepthFX();
            // Once below max depth, each DepthTime interval first drains one of the 10 hull
            // points, and after that each interval deals 1 HP of damage.
            if (timeBelowMaxDepth >= shipStats.DepthTime) // if we've barely gone below max dpeth for the past 3 seconds
            {
                if (hullIntegrity <= 0) // if the hull is empty, do damage to the killability of the ship
                {
                    playDepthWarningFX();
                    me.Hit(1);
                }
                else hullIntegrity--; // first knock down hull meter

                timeBelowMaxDepth = 0f;
            }

            timeBelowMaxDepth += Time.deltaTime;
        }
        else
        {
            stopDepthFX();
            timeBelowMaxDepth = 0f;
            // The random check is always below 1, so above max depth the hull regains one point
            // every frame, up to 10.
            hullIntegrity = Mathf.Clamp(hullIntegrity + (Random.value < 1f ? 1 : 0), 0, 10);
        }
    }
    protected virtual void displayBreachFX()
    {
        if (!surfaceBreakFX) return;

        // The breach FX stays on while a surface break happened within the last 0.1 s.
        if (Time.time - lastSurfaceBreak < .1f)
        {
            if (!surfaceBreakFX.isPlaying)
            {
                surfaceBreakFX.Play();
            }
        }
        else
        {
            if (surfaceBreakFX.isPlaying) surfaceBreakFX.Stop();
        }
    }
    public virtual void UpdateMe() { }
    #endregion

    private void EnemyLocker_EnemyLockedOn(Destructible enemy, Destructible lockedOnTo)
    {
    }

    #region Static
    /// <summary>
    /// The agent is fetched after Register fires, so subscribers must not use space during
    /// registration.
    /// </summary>
    protected virtual void Start()
    {
        if (Register != null) Register(this);
        space = GetComponent<NavSpaceAgent>();
        // The serialized weaponLayer is pushed to every shooter, which overrides whatever layer
        // the shooter prefabs were set up with.
        SetWeaponLayer(weaponLayer);

        applyPaintjob();
    }
    protected virtual void OnEnable()
    {
        #region EnemyLocker
        EnemyLocker.EnemyLockedOn += EnemyLocker_EnemyLockedOn;
        #endregion

        MissionController.MissionComplete += MissionController_MissionComplete;
    }

    private void MissionController_MissionComplete(bool succeeded)
    {
        missionComplete = true;
    }

    protected virtual void OnDisable()
    {
        EnemyLocker.EnemyLockedOn -= EnemyLocker_EnemyLockedOn;
        MissionController.MissionComplete -= MissionController_MissionComplete;
    }
    #endregion
}
