/*
 * Spawns visual effects for gameplay events. OnEnable subscribes to static events on several
 * gameplay classes; each explosion or splash handler maps its request to a PooledType, takes an
 * object from the Pooler and places it at the given position. Spark requests instantiate a prefab
 * instead. Start finds the scene's Pooler, replacing any assigned reference, and registers each
 * configured PoolClass with it.
 */
using FMODUnity;
using UnityEngine;

public class VFXController : MonoBehaviour
{
    public PoolClass[] pooledTypes;
    public GameObject sparks;
    public Pooler pools;
    [SerializeField]
    [EventRef] string aExplosion;
    [SerializeField]
    [EventRef] string aSplash;

    PooledType ConvertExplosionRequestToPoolType(ExplosionSize e)
    {
        // ExplosionSize.small, and any size not listed in the switch, falls back to boom_small.
        PooledType t = PooledType.boom_small;
        switch(e)
        {
            case ExplosionSize.small:
                break;
            case ExplosionSize.medium:
                t = PooledType.boom_mid;
                break;
            case ExplosionSize.big:
                t = PooledType.boom_large;
                break;
            case ExplosionSize.hurtEverything:
                t = PooledType.boom_goshDang;
                Debug.Log("should spawn hurtsphere");
                break;
            case ExplosionSize.hurtPlayers:
                t = PooledType.eProj_depthChargeExplosion;
                break;
            case ExplosionSize.superstructureBoom:
                t = PooledType.supestructureBoom;
                break;
        }
        return t;
    }
    
    PooledType ConvertSplashRequestToPoolType(SplashSize s)
    {
        // The mapping adds 10 to the splash size's integer value, so SplashSize value 0 becomes
        // PooledType value 10; it relies on the splash pool types following SplashSize in the same
        // order, ten positions further on.
        PooledType t = (PooledType)(s+10);
        return t;
    }

    void placeExplosion(ExplosionSize e, Vector3 pos)
    {
        GameObject o = pools.Request(ConvertExplosionRequestToPoolType(e));
        // A null from Request drops the explosion without any effect.
        if (o != null)
        {
            o.transform.position = pos;
            
            // Switching the object off and then on again recursively makes Unity run enable
            // callbacks afresh on a reused pooled object and activates all its children.
            o.SetActive(false);
            o.SetActiveRecursively(true);
            o.SetActive(true);
            ParticleSystem s = o.GetComponent<ParticleSystem>();
            if(s)
            {
                // Stopping with children and clearing before Play restarts a reused particle
                // system with no leftover particles.
                s.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                s.Clear();
                s.Play();
            }
        }
    }

    void init()
    {
        pools = FindObjectOfType<Pooler>();
        foreach (PoolClass c in pooledTypes)
        {
            pools.AddType(c, true);
        }
    }

    void explosionRequested(Vector3 p, ExplosionSize e = ExplosionSize.small)
    {       
        
        placeExplosion(e, p);
    }

    void sparksRequested(Vector3 pos)
    {
        // Sparks are not pooled: each request creates a new instance.
        Instantiate(sparks, pos, Quaternion.identity);
    }

    void splash(Vector3 pos, SplashSize s, bool toSurface)
    {
        GameObject o = pools.Request(ConvertSplashRequestToPoolType(s));
        if (o != null)
        {
            o.transform.position = pos;
            // A splash is reactivated with the same off-then-recursive-on toggle but without
            // restarting particle systems explicitly.
            o.SetActive(false);
            o.SetActiveRecursively(true);
        }
    }

    private void OnEnable()
    {
        // The events are static, so every enabled VFXController answers every request; OnDisable
        // removes the same seven handlers.
        Destructible.RequestedExplosion += explosionRequested;
        E_DepthChargeProjectile.Exploded += explosionRequested;
        DestructibleComposite.RequestedExplosion += explosionRequested;
        AutoMove.RequestedSparks += sparksRequested;
        AutoMove.RequestedExplosion += explosionRequested;
        ExplosionSequence.Explode += explosionRequested;
        Submersible.BreachedSurface += splash;
    }

    private void OnDisable()
    {
        DestructibleComposite.RequestedExplosion -= explosionRequested;
        E_DepthChargeProjectile.Exploded -= explosionRequested;
        Destructible.RequestedExplosion -= explosionRequested;
        AutoMove.RequestedSparks -= sparksRequested;
        AutoMove.RequestedExplosion -= explosionRequested;
        Submersible.BreachedSurface -= splash;
        ExplosionSequence.Explode -= explosionRequested;
    }

    // Use this for initialization
    void Start()
    {
        init();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
