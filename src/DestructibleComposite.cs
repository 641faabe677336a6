/*
 * Ties a set of Destructible parts into one entity. Start subscribes to each part's death and, if
 * one is set, the critical part's. When the count of dead parts reaches the size of the parts
 * list, the critical part is destroyed too and the composite dies. Its sonar indicators are
 * hidden, an optional timeline plays, explosions are requested at the explosion points, and the
 * object may be destroyed once the timeline has run, before onDestroyed fires. Killing the
 * critical part hits every part, which feeds the same counting path.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Mainly used for an Entity of many destructibles, all parts destroyed = entity destroyed.
/// CriticalPart is an optional destructible, which - if killed - destroys all parts.
/// </summary>
public class DestructibleComposite : MonoBehaviour
{
    public PlayableDirector deathAnimTL;

    [SerializeField]
    private bool destroyOnDestruct = true;
    [SerializeField]
    private bool explodeOnDeath = true;
    [SerializeField]
    private List<Destructible> parts; // if all parts destroyer: this = destroyed!
    [SerializeField]
    private Vector3[] explosionPoints;
    [SerializeField]
    private Destructible criticalPart;
    
    public delegate void Destroyer(DestructibleComposite d);
    public event Destroyer onDestroyed;
    /// <summary>
    /// Counts part deaths. Each handler unsubscribes itself on the first call, so a part that
    /// reports its death again is not counted twice.
    /// </summary>
    private int destroyedParts;
    private bool shake = false;

    [SerializeField]
    private List<MeshRenderer> sonarIndicators;

    [SerializeField] private ExplosionSequence esCriticalPart;
    [SerializeField] private ExplosionSequence esGeneral;

    private bool alreadyDestroyed;

    public delegate void ExplosionRequest(Vector3 p, ExplosionSize e = ExplosionSize.small);
    /// <summary>
    /// Static, so a listener receives requests from every composite. The callers here leave the
    /// size argument out, so every request uses the small default.
    /// </summary>
    public static event ExplosionRequest RequestedExplosion;

    private void setSonarIndic(bool onOff, bool target = false)
    {
        if (sonarIndicators == null)
        {
            return;
        }

        foreach (MeshRenderer indic in sonarIndicators)
        {
            indic.enabled = onOff;
            if (onOff)
            {
                indic.material.color = Color.red;
            }
        }
    }

    private IEnumerator explode()
    {
        Debug.Log("composite destroyed()");
        shake = true;
        
        float timeplayed = 0;

        if (deathAnimTL != null)
        {
            deathAnimTL.Play();
            timeplayed = Time.time;
        }
        
        if (explodeOnDeath)
        {
            // The loop runs three times the number of points and cycles through them with i %
            // Length. For example, 4 points give 12 requests, with each point used 3 times and a
            // wait of 0.02 to 0.22 s between requests.
            for (int i = 0; i < explosionPoints.Length * 3; i++)
            {
                Vector3 p = explosionPoints[i % explosionPoints.Length];

                if (RequestedExplosion != null)
                {
                    // Summing the offsets along the transform's right, up and forward axes equals
                    // rotation * p, the same placement the gizmo draws.
                    RequestedExplosion(transform.position + p.x * transform.right + p.y * transform.up + p.z * transform.forward);
                }

                yield return new WaitForSeconds(Random.value * 0.2f + 0.02f);
            }
        }

        if (destroyOnDestruct)
        {
            //wait for anim first!
            bool wait = false;

            if (deathAnimTL != null)
            {
                wait = true;
            }

            // wait starts true, so the loop yields at least one frame. The duration is measured
            // from when Play was called, so time spent on explosions counts toward it.
            while (wait)
            {
                wait = Time.time - timeplayed < deathAnimTL.duration;
                yield return null;
            }

            // Unity destroys the object at the end of the frame, so the event below still fires in
            // this step.
            Destroy(gameObject);
        }

        onDestroyed?.Invoke(this);
        yield return true;
    }

    private void destroyed()
    {
        // Set before the coroutine starts, so a later critical-part death skips its explosion
        // sequence.
        alreadyDestroyed = true;
        setSonarIndic(false);
       
        StartCoroutine(explode());
    }

    private void partDestroyed(Destructible d, int lastHit)
    {
        d.onDestroyed -= partDestroyed;
        destroyedParts++;
        if (destroyedParts == parts.Count)
        {
            // Unity's null check, so a missing or already destroyed critical part is skipped.
            if (criticalPart)
            {
                criticalPart.Destroyed(false);
            }
            destroyed();
        }
    }

    public void KillAll()
    {
        foreach (var p in parts)
        {
            // Hits each part with its own current HP.
            p.Hit(p.HP);
        }
    }

    private void Start()
    {
        foreach (var p in parts)
        {
            p.onDestroyed += partDestroyed;
        }

        if (criticalPart)
        {
            criticalPart.onDestroyed += CriticalPart_onDestroyed;
        }
    }

    private void CriticalPart_onDestroyed(Destructible d, int lastHitLayer)
    {
        // The critical-part sequence plays only if the composite has not already died through its
        // parts.
        if (!alreadyDestroyed && esCriticalPart!=null)
        {
            esCriticalPart.Activate(true, false, true);
        }

        //kill all parts
        foreach (var p in parts)
        {
            // Each part is hit with its HP plus 10, tagged with the critical part's last hit
            // layer. Each death that results is then counted by partDestroyed.
            p.Hit(p.HP + 10, d.LastHitLayer);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 0, 0, 0.3f);
        if (explosionPoints != null)
        {
            for (int i = 0; i < explosionPoints.Length; i++)
            {
                // Rotated with the entity, as the runtime explosions are.
                Gizmos.DrawSphere(transform.position + transform.rotation * explosionPoints[i], 1); // number = size of sphere! (0.1 = 0.2sq sphere)
            }
        }
    }
}
