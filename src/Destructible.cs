/*
 * Gives an object hit points, takes damage from trigger and particle collisions, and runs a
 * destruction sequence when hp reaches zero or below. Hit subtracts scaled damage, flashes the
 * renderer and raises per-instance and static events. Destroyed runs once: it clears objective
 * tags, raises the destroyed events and starts explode, which disables listed parts, requests
 * explosions, swaps meshes and may destroy the GameObject. MeshPart pairs a filter and an optional
 * collider with their replacement meshes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[System.Serializable]
public struct MeshPart
{
    public MeshFilter mf;
    public Mesh mesh;
    public MeshCollider mc;
    public Mesh mcMesh;

    /// <summary>
    /// Assigns the replacement to the filter's mesh; the collider changes only when both the
    /// collider and its replacement mesh are set.
    /// </summary>
    public void Swap()
    {
        mf.mesh = mesh;

        if (mc && mcMesh)
            mc.sharedMesh = mcMesh;
    }
}

[RequireComponent(typeof(Rigidbody))]
public class Destructible : MonoBehaviour, IDestructible
{
    /// <summary>
    /// Signature for destruction event handlers
    /// </summary>
    /// <param name="d">the sender of the event</param>
    /// <param name="lastHitLayer">the layer of the last object to collide</param>
    public delegate void DestroyedHandler(Destructible d, int lastHitLayer);
    public event DestroyedHandler onDestroyed;

    /// <summary>
    /// Signature for explosion event handlers
    /// </summary>
    /// <param name="p">the position of the explosion</param>
    /// <param name="e">the size of the explosion to request</param>
    public delegate void ExplosionRequest(Vector3 p, ExplosionSize e = ExplosionSize.small);
    public static event ExplosionRequest RequestedExplosion;

    public delegate void Hitter(int layer);
    public event Hitter onHit;

    public delegate void PlayerHitByer(int layer);
    public static event PlayerHitByer HitByPlayer;

    public delegate void PlayerKilledByer(int layer);
    public static event PlayerKilledByer KilledByPlayer;


    public UnitType unitType;
    public TargetType targetType;

    public List<MeshPart> meshParts;
    public List<MeshPart> meshPartsSlashed;

    /// <summary>
    /// Start copies this serialized value into startHP as the maximum.
    /// </summary>
    [SerializeField] private int hp;
    [SerializeField] private int pointValue = 100;
    private int startHP;

    [SerializeField] private bool allowEnemyDestruction = false;
    [SerializeField] private bool radarVisible = true;

    public Vector3 TargetOffset = Vector3.zero;

    public Rigidbody rb;
    public List<MonoBehaviour> disableList;
    public List<GameObject> disableObjs;
    public List<ParticleSystem> destructionParticles;
    public AudioSource aS;
    public List<MeshRenderer> sonarIndicators;

    public Renderer mainRenderer;
    public Material hitFlashMaterial;
    bool flashing = false;

    /// <summary>
    /// Makes Destroyed run once and stops the player-credit events after destruction.
    /// </summary>
    private bool destroyed = false;

    [SerializeField] Vector3[] explosionPoints;
    [SerializeField] float explosionRadius = 0f;

    [SerializeField] float explosionWait = 0.1f;
    [SerializeField] ExplosionSize explosionSize;
    [SerializeField] ExplosionSize finalExplosionSize;

    [SerializeField] bool destroyOnDestruct = true;
    [SerializeField] bool forceSwap = false;
    [SerializeField] bool isJammer = false;

    public LayerMask ignore;

    /// <summary>
    /// Set from trigger colliders; the tag "lasersword" selects the slashed-mesh path in explode.
    /// </summary>
    string lastHitTag = string.Empty;
    int lastHitLayer = -1;

    [SerializeField] float destructWait = 0f;

    /// <summary>
    /// Used for identifying different objects that have similarly assigned nicknames.
    /// </summary>
    public string nickname = string.Empty;

    NavSpace startSpace = null;
    /// <summary>
    /// Prefers the agent's current space; without an agent, it falls back to the NavSpace found
    /// near the object in Start.
    /// </summary>
    public NavSpace Space
    {
        get
        {
            if (NavAgent == null)
                return startSpace;
            else
                return NavAgent.Space;
        }
    }

    public int HP
    {
        get{ return hp; }
    }

    public int PointValue
    {
        get{ return pointValue; }
    }

    public int StartHP
    {
        get { return startHP; }
    }

    public int LastHitLayer
    {
        get { return lastHitLayer; }
    }

    /// <summary>
    /// Static counter shared by all instances: starting at -1, the first Awake gives ID 0, the next
    /// gives 1, and so on; id stays -10 until Awake runs.
    /// </summary>
    private static int SPAWN_ID = -1;

    private int id = -10;
    /// <summary>
    /// Identifying number of this object given on spawn.
    /// </summary>
    public int ID
    {
        get { return id; }
    }

    public bool RadarVisible
    {
        get { return radarVisible; }
    }

    public bool IsJammer
    {
        get { return isJammer; }
    }

    Transform trans;
    /// <summary>
    /// Caches the transform on first access; Start also fills the cache.
    /// </summary>
    public Transform Trans
    {
        get
        {
            if (trans)
                return trans;
            else
            {
                trans = transform;
                return trans;
            }
        }
    }

    float damageModifier = 1;
    public float DamageModifier // use for damage modifiers when a thing (especially an NPC) needs more or less damage
    {
        set { damageModifier = value; }
        get { return damageModifier; }
    }

    public NavSpaceAgent NavAgent;

    /// <summary>
    /// Unless the last hit came from a "lasersword"-tagged collider, requests explosions over
    /// explosionPoints, then either destroys the object after destructWait or swaps to meshParts. A
    /// lasersword hit instead swaps to meshPartsSlashed and requests a final explosion half a
    /// second later.
    /// </summary>
    IEnumerator explode()
    {
        if (disableList != null)
            foreach (var m in disableList)
                m.enabled = false;

        if (disableObjs != null)
            foreach (var o in disableObjs)
                o.SetActive(false);

        if (rb)
            rb.isKinematic = false;

        if (destructionParticles != null)
            foreach (var p in destructionParticles)
                p.Play();

        if (gameObject.layer == LayerMask.NameToLayer("Enemies"))
            gameObject.layer = LayerMask.NameToLayer("Obstacles");

        if (lastHitTag != "lasersword")
        {
            if (explosionRadius > 0)
            {
                if (explosionPoints.Length > 0)
                {
                    // Cycles three times over the points; for example, two points give six
                    // iterations using indices 0,1,0,1,0,1. Each iteration requests one or two
                    // explosions, because integer Random.Range excludes 3, and each is jittered
                    // within a 10-unit sphere.
                    for (int i = 0; i < explosionPoints.Length * 3; i++)
                    {
                        int numExplosions = UnityEngine.Random.Range(1, 3);

                        for (int ii = 0; ii < numExplosions; ii++)
                        {
                            if (RequestedExplosion != null)
                                RequestedExplosion(transform.position + explosionPoints[i % explosionPoints.Length] + UnityEngine.Random.insideUnitSphere * 10f, explosionSize);
                        }

                        if (aS)
                            aS.Play();

                        // With explosionWait at 0, the condition is false at once, so every
                        // explosion is requested in the same frame.
                        float start = Time.time;
                        while (Time.time - start < explosionWait)
                        {
                            yield return null;
                        }
                    }
                }
            }
            else
            {
                // Without a radius, each iteration places exactly one explosion on its point with
                // no jitter.
                if (explosionPoints.Length > 0)
                {
                    for (int i = 0; i < explosionPoints.Length * 3; i++)
                    {
                        if (RequestedExplosion != null)
                            RequestedExplosion(transform.position + explosionPoints[i % explosionPoints.Length], explosionSize);

                        if (aS)
                            aS.Play();

                        float start = Time.time;
                        while (Time.time - start < explosionWait)
                        {
                            yield return null;
                        }
                    }
                }
            }

            if (destroyOnDestruct)
            {
                // forceSwap shows the damaged meshes before the object is removed.
                if (forceSwap)
                {
                    if (meshParts == null)
                        yield return true;

                    if (meshParts.Count < 1)
                        yield return true;

                    foreach (var part in meshParts)
                        part.Swap();
                }

                float start = Time.time;
                while (Time.time - start < destructWait)
                    yield return null;

                if (RequestedExplosion != null && explosionPoints.Length > 0)
                    RequestedExplosion(transform.position + explosionPoints[0], finalExplosionSize);

                Destroy(gameObject);
            }
            else
            {
                if (meshParts == null)
                    yield return true;

                if (meshParts.Count < 1)
                    yield return true;

                foreach (var part in meshParts)
                {
                    part.Swap();
                }
            }
        }
        else
        {
            if (meshPartsSlashed == null)
                yield return true;

            if (meshPartsSlashed.Count < 1)
                yield return true;

            foreach (var part in meshPartsSlashed)
                part.Swap();

            yield return new WaitForSeconds(0.5f);

            if (RequestedExplosion != null && explosionPoints.Length > 0)
                RequestedExplosion(transform.position + explosionPoints[0], finalExplosionSize);
        }

        
        yield return true;
    }

    /// <summary>
    /// Shows the flash material for 0.2 seconds and then restores the previous one; the flashing
    /// flag stops an overlapping flash from capturing the flash material as the original.
    /// </summary>
    IEnumerator hitFlash()
    {
        flashing = true;

        var origMaterial = mainRenderer.material;

        mainRenderer.material = hitFlashMaterial;

        float start = Time.time;
        while (Time.time - start < 0.2f)
            yield return null;

        mainRenderer.material = origMaterial;

        flashing = false;

        yield return true;
    }

    void tryHitFlash()
    {
        if (mainRenderer != null && !flashing)
        {
            StartCoroutine(hitFlash());
        }
    }

    public void SetPointValue(int points)
    {
        pointValue = points;
    }

    public void SetHP(int newHP)
    {
        startHP = hp = newHP;
    }

    /// <summary>
    /// By default this raises the maximum by the same amount, e.g. 50/100 plus 20 gives 70/120;
    /// pass false to heal without changing the maximum.
    /// </summary>
    public void AddHP(int amount, bool increaseMax = true)
    {
        hp += amount;

        if (increaseMax)
            startHP += amount;
    }

    /// <summary>
    /// Records the given layer as the last hitter before applying damage, so the events and kill
    /// credit use it.
    /// </summary>
    public void Hit(int damage, int lastHitLayerSpoof)
    {
        if (!this.enabled) return;

        lastHitLayer = lastHitLayerSpoof;

        Hit(damage);
    }

    public void Hit(int damage = 0)
    {
        if (!this.enabled) return;

        // Damage is scaled and truncated toward zero; for example, 25 damage with modifier 0.5
        // removes 12 hp.
        hp -= (int)(damage * damageModifier);

        // The flash and onHit happen on every enabled hit, including zero damage and hits after
        // destruction.
        tryHitFlash();

        if (onHit != null)
            onHit(lastHitLayer);

        if (unitType == UnitType.enemy)
        {
            // Player-credit events fire only for enemies not yet destroyed whose last hitter was
            // on layer 10, 11 or 14: HitByPlayer while hp stays positive, and KilledByPlayer on
            // the hit that takes it to zero or below.
            if (lastHitLayer == 10 || lastHitLayer == 11 || lastHitLayer == 14)
            {
                if (!destroyed)
                {
                    if (hp > 0)
                    {
                        if (HitByPlayer != null)
                            HitByPlayer(lastHitLayer);
                    }
                    else
                    {
                        if (KilledByPlayer != null)
                            KilledByPlayer(lastHitLayer);
                    }
                }
            }
        }

        if (hp <= 0)
            Destroyed();
    }

    bool indicEnabled = true;
    /// <summary>
    /// Shows or hides every sonar indicator and tints it yellow for targets or white otherwise;
    /// indicEnabled records the last state only when at least one indicator exists.
    /// </summary>
    void setSonarIndic(bool onOff, bool target = false)
    {
        if (sonarIndicators == null)
            return; // no indicators present, call it quits

        foreach (var m in sonarIndicators)
        {
            indicEnabled = onOff;

            m.enabled = onOff;

			if(target)
				m.material.color = Color.yellow;
			else
				m.material.color = Color.white;
        }
    }

    /// <summary>
    /// Only true has an effect; an object already at 0 hp or below gets its indicators hidden
    /// rather than shown.
    /// </summary>
    public void SetTarget(bool isTarget)
    {
		if(isTarget)
		{ 
			gameObject.tag = "ObjectiveTarget";

            setSonarIndic(hp > 0, true);
		}
    }

    public void Destroyed(bool gibbed = false)
    {
        if(destroyed)
        {
            return;
        }

        destroyed = true;

        setSonarIndic(false);

        // Trans also works before Start has run. Tags are cleared on self and parent before any
        // event fires.
        if(Trans.parent && Trans.parent.gameObject.CompareTag("ObjectiveTarget"))
        {
            Trans.parent.gameObject.tag = "Untagged";
        }

        if (gameObject.tag == "ObjectiveTarget")
        {
            if(Trans.parent)
                Trans.parent.gameObject.tag = "Untagged";

            gameObject.tag = "Untagged";
        }

        // The static OnDestroyed fires before the instance onDestroyed, and OnPlayerKill follows
        // only for layers 10 or 11.
        if (OnDestroyed != null)
            OnDestroyed(this, lastHitLayer);

        if(onDestroyed != null)
            onDestroyed(this, lastHitLayer);

        if (lastHitLayer == 10 || lastHitLayer == 11)
        {
            if (OnPlayerKill != null)
                OnPlayerKill(this, lastHitLayer);
        }

        StartCoroutine(explode());
    }

    public static event DestroyedHandler OnDestroyed;
    public static event DestroyedHandler OnPlayerKill;

    public static event DestroyedHandler Spawned;

    void Awake()
    {
        SPAWN_ID++;
        id = SPAWN_ID;
    }

    void Start()
    {
        // Whatever hp holds here, whether from the Inspector or from SetHP, becomes the maximum.
        startHP = hp;

        trans = transform;

        // Searches a 1000-unit sphere on the NavMesh layer and takes the first collider's
        // NavSpace, which is null if that collider has none.
        var navColliders = Physics.OverlapSphere(transform.position, 1000, 1 << LayerMask.NameToLayer("NavMesh"));
        if (navColliders != null)
            if (navColliders.Length > 0)
                startSpace = navColliders[0].GetComponent<NavSpace>();

        if (NavAgent == null)
            NavAgent = GetComponent<NavSpaceAgent>();

        // Objects already tagged as targets in the scene show their indicators in yellow from the
        // start.
        if (gameObject.CompareTag("ObjectiveTarget"))
        {
            setSonarIndic(indicEnabled, true);
        }

        // Spawned passes -1 as the layer because nothing has hit the object yet.
        if (Spawned != null)
            Spawned(this, -1);
    }

    public void OnTriggerEnter(Collider c)
    {
        // Colliders on layers in the ignore mask are skipped; for example, a mask with bit 12 set
        // drops triggers from layer 12.
        if ((ignore & (1 << c.gameObject.layer)) != 0) return;

        if (c.gameObject.layer == 23 || c.gameObject.layer == 24) return; // it's an AI control layer... we don't care

        // Only layers 10 to 14 update the last hitter, and only while hp is zero or above; other
        // layers still deal damage by their tag and keep the previous hitter.
        if(hp >= 0 && c.gameObject.layer > 9 && c.gameObject.layer <= 14)
        {
            lastHitTag = c.gameObject.tag;
            lastHitLayer = c.gameObject.layer;
        }
        Hit(Consts.GET_DMG(c.tag));
    }

    void OnParticleCollision(GameObject p)
    {
        if ((ignore & (1 << p.layer)) != 0) return;

        // Particle hits deal damage by tag but never update the last hitter.
        Debug.Log(string.Format("Particle collision with {0}", p.name));
        Hit(Consts.GET_DMG(p.tag));
    }

    void OnDrawGizmos()
    {
    }
}
