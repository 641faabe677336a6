/*
 * Drives one moving, optionally homing object whenever something calls Tic. The object announces
 * itself once through the static Register event, and AutoMoveManager uses that to tick it each
 * frame. Each tick ages the object, ramps its speed from InitVel toward MaxVel, turns it toward
 * target and moves it. For some layers it also sweeps a sphere along the step it just took. Dying
 * fires the attached shooters, releases any announced lock, raises events and deactivates the
 * object rather than destroying it, and OnEnable resets the per-flight state so the object can fly
 * again.
 */
using UnityEngine;

public class AutoMove : MonoBehaviour
{
    /// <summary>
    /// Negative infinity means no speed ramp: tic then leaves vel at whatever OnEnable set.
    /// </summary>
    [SerializeField] private Vector3 maxVel = Vector3.negativeInfinity;

    private Transform me;

    /// <summary>
    /// Negative infinity makes OnEnable keep vel from the previous flight, or zero on the first
    /// one.
    /// </summary>
    [SerializeField] private Vector3 initVel;

    Vector3 vel;

    [SerializeField] private Space space;

    public Transform target;

    [SerializeField] private float lifeTime = 3.0f;

    [SerializeField] private float minDist;

    [SerializeField] private bool deleteOnTriggerEnter;

    [SerializeField] private bool explodeOnDeath = true;

    [SerializeField] private ExplosionSize deathExplosionSize;

    [SerializeField] private ExplosionSize hitExplosionSize;

    public float accuracy = 1f;

    [SerializeField] private AudioSource aS_destroy;

    public delegate void SparkRequested(Vector3 p);

    /// <summary>
    /// These static events reach listeners from every instance at once; only Died is per instance.
    /// </summary>
    public static event SparkRequested RequestedSparks;

    public delegate void ExplosionRequested(Vector3 p, ExplosionSize e);

    public static event ExplosionRequested RequestedExplosion;

    public delegate void Death();

    public event Death Died;

    public delegate void Exploded(int layer, bool touched);

    public static event Exploded Hit;

    public delegate void LockUpdate(AutoMove a, bool locking);

    public static event LockUpdate UpdateLock;

    /// <summary>
    /// Marked by OnTriggerEnter; die reports Hit only while this is still false.
    /// </summary>
    bool touched;
    bool lockAnnounced;

    public Transform Trans
    {
        get
        {
            // Falls back to transform until Awake or OnEnable has cached me.
            return (me) ? me : transform;
        }
    }

    public Vector3 InitVel
    {
        get
        {
            return initVel;
        }
        set
        {
            initVel = value;
        }
    }

    public Vector3 MaxVel
    {
        get
        {
            return maxVel;
        }
        set
        {
            maxVel = value;
        }
    }

    public TrailRenderer[] trails;
    public Shooter[] shooters;

    /// <summary>
    /// Seconds since the last enable, zeroed again in die; timePercent is lt divided by lifeTime,
    /// clamped to 0..1.
    /// </summary>
    float lt;
    float timePercent;
    RaycastHit h;
    Vector3 lastPos;

    public SetTargetToNearby targeter;

    [SerializeField] private Renderer sonarRenderer;

    /// <summary>
    /// Shooters fire and events are raised while the object is still active; SetActive(false) comes
    /// last and triggers OnDisable, which clears the trails.
    /// </summary>
    private void die()
    {
        if (shooters != null)
        {
            foreach (var item in shooters)
            {
                item.ShootImmediate();
            }
        }
        // Layer 12 projectiles with a target announced a lock in OnEnable, so the lock is released
        // here, even when the target has since been dropped.
        if (lockAnnounced && UpdateLock != null)
        {
            UpdateLock(this, false);
        }
        Died?.Invoke();

        if (aS_destroy)
        {
            aS_destroy.Play();
        }

        if (explodeOnDeath && RequestedExplosion != null)
        {
            RequestedExplosion(me.position, deathExplosionSize);
        }

        lt = 0;

        // Reached only while touched is false, so Hit always carries false from here.
        if (gameObject.layer == 10 || gameObject.layer == 11)
        {
            if (!touched)
                Hit?.Invoke(gameObject.layer, touched);
        }
        gameObject.SetActive(false);
    }

    private void tic()
    {
        timePercent = 0;
        // A lifeTime of zero or less turns off ageing, death by age and the speed ramp, and leaves
        // timePercent at 0.
        if (lifeTime > 0)
        {
            lt += Time.deltaTime;
            timePercent = Mathf.Clamp01(lt / lifeTime);
            if (lt > lifeTime)
            {
                // The rest of tic still runs after die in this call; Tic checks activeSelf
                // afterwards.
                die();
            }
            // Speed reaches maxVel at two-thirds of the lifetime, e.g. 3 s lifetime gives the full
            // speed at 2 s. Equals, as == never holds for infinite vectors.
            if(!maxVel.Equals(Vector3.negativeInfinity))
                vel = Vector3.Lerp(initVel, maxVel, Mathf.Clamp01(timePercent * 1.5f));
            
        }
        if (target)
        {
            Quaternion newRot = Quaternion.LookRotation(target.position - me.position);

            if (gameObject.layer == 10 || gameObject.layer == 11)
            {
                // Turning weakens with age: at accuracy 1 and timePercent 0.5 the rate is 300 ×
                // 0.45 = 135 degrees per second, and it is zero from 95% of the lifetime on.
                me.rotation = Quaternion.RotateTowards(me.rotation, newRot, 300 * Time.deltaTime * accuracy * Mathf.Clamp01(0.95f - timePercent));
            }
            else if (gameObject.layer == 14)
            {
                me.rotation = Quaternion.RotateTowards(me.rotation, newRot, 100 * Consts.Remap(100 - GameMaster.Instance.players[0].Me.HP, 0, 100, 0.8f, 1.25f) * accuracy * Time.deltaTime);
            }
            else
            {
                // At accuracy 1 this turns 120 degrees per second toward targets on layers 17 or
                // 18 and 170 toward others, cut to 30% on GameMaster's LastLevel or loaded level
                // 8.
                me.rotation = Quaternion.RotateTowards(me.rotation, newRot, ((target.gameObject.layer == 17 || target.gameObject.layer == 18) ? 120 : 170) * ((GameMaster.Instance.LastLevel || Application.loadedLevel == 8) ? 0.3f : 1) * Time.deltaTime * accuracy);
            }
            // Checked after turning: if the target is still more than 45° (layers 10 and 11) or
            // 30° off the nose, it is dropped and the object flies straight.
            if (Vector3.Angle(me.forward, target.position - me.position) > ((gameObject.layer == 10 || gameObject.layer == 11) ? 45f : 30))
            {
                target = null;
            }
        }
    }

    void move()
    {
        if (vel.Equals(Vector3.negativeInfinity) || vel.Equals(Vector3.positiveInfinity))
            return;
        me.Translate(vel * Time.deltaTime, space);
    }

    public void Tic()
    {
        // Taken before moving so the sweep below covers exactly this frame's step.
        lastPos = me.position;
        tic();
        // A projectile that died of old age this tick is neither moved nor swept again.
        if (!gameObject.activeSelf)
            return;
        move();
        if (gameObject.layer == 10 || gameObject.layer == 11 || checkForMissedCollisions)
        {
            // Sweeps a radius-1 sphere from lastPos over the distance just moved, against every
            // layer not in ignore, to catch a collider passed between frames; only the first hit
            // is handled.
            if (Physics.SphereCast(lastPos, 1f, me.position - lastPos, out h, (me.position - lastPos).magnitude, invIgnore))
            {
                Collider c = h.transform.GetComponent<Collider>();
                if (c)
                {
                    Destructible d = c.GetComponent<Destructible>();
                    if (d)
                    {
                        // The Destructible is told first, with this object's collider, then this
                        // object reacts as if its own trigger had fired.
                        d.OnTriggerEnter(GetComponent<Collider>());
                    }
                    OnTriggerEnter(c);
                }
            }
        }
    }

    [SerializeField] private bool checkForMissedCollisions = false;

    /// <summary>
    /// Kept across disable, so an object registers only once however often it is re-enabled.
    /// </summary>
    private bool registered = false;

    public delegate void Registrar(AutoMove a);

    public static event Registrar Register;
    public static event Registrar Deregister;

    Vector3 startPos;

    private void OnEnable()
    {
        if (!me)
        {
            me = transform;
        }
        if (!registered)
        {
            Register?.Invoke(this);
            registered = true;
        }
        lt = 0;
        touched = false;
        if (!initVel.Equals(Vector3.negativeInfinity))
        {
            vel = initVel;
        }
        if (trails != null)
        {
            foreach (var item in trails)
            {
                // Clearing stops a reused object drawing a streak from where it last died.
                item.Clear();
            }
        }
        startPos = me.position;
        if (targeter)
        {
            // Runs on every enable, so each flight picks its own target.
            target = targeter.AquireTarget(true);
        }
        lockAnnounced = gameObject.layer == 12 && target;
        if (lockAnnounced)
        {
            if (sonarRenderer)
            {
                sonarRenderer.material.color = Color.red;
            }

            UpdateLock?.Invoke(this, true);
        }
        else
        {
            if (sonarRenderer)
                sonarRenderer.material.color = Color.white;
        }
    }

    private void OnDisable()
    {
        if (trails != null)
        {
            foreach (var item in trails)
            {
                item.Clear();
            }
        }
    }

    private void OnDestroy()
    {
        Deregister?.Invoke(this);
    }

    void Awake()
    {
        me = transform;
        startPos = me.position;

        // Recomputed from ignore, so any inspector value on invIgnore is replaced.
        invIgnore = ~ignore;
    }

    public LayerMask ignore;
    [SerializeField] private LayerMask invIgnore;
    //On Trigger
    void OnTriggerEnter(Collider c)
    {
        // OR-ing in a layer's bit leaves ignore unchanged only when that bit is already set, which
        // is how ignored layers are detected.
        if ((int)ignore == ((int)ignore | (1 << c.gameObject.layer)) || c.gameObject.layer == 22 || c.gameObject.layer == 23 || c.gameObject.layer == 24)
        {
            return;
        }

        // By C# precedence && binds first: any layer 10 contact counts, while layer 11 counts only
        // after 0.2 s of flight.
        if (gameObject.layer == 10 || gameObject.layer == 11 && lt > 0.2f)
        {
            touched = true;
        }

        // touched is already set, so a contact inside minDist of startPos counts as touched but
        // neither sparks nor kills; e.g. minDist 5 at 3 units returns here.
        if (Mathf.Abs((me.position - startPos).magnitude) < minDist)
        {
            return;
        }

        // Otherwise the object passes on through whatever it entered.
        if (deleteOnTriggerEnter)
        {
            RequestedSparks?.Invoke(me.position);

            die();
        }
    }

    
}
