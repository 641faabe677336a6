/*
 * The depth charge falls at fallSpeed through AutoMove. When it breaches from above, its speed is
 * capped at underwaterFallSpeed and an explosion is scheduled 0.5 to 2 s later. The explosion
 * raises the static Exploded event with hurtPlayers size and deactivates AutoMove's object.
 */
using UnityEngine;

public class E_DepthChargeProjectile : Submersible
{
    public AutoMove am;

    public float fallSpeed = 500;
    public float underwaterFallSpeed = 100;

    [SerializeField]
    private Shooter explosion;
    
    public delegate void Exploder(Vector3 pos, ExplosionSize e);
    public static event Exploder Exploded;

    private void OnEnable()
    {
        // Reset on every enable, so a reused projectile falls at full speed again.
        am.InitVel = Vector3.forward * (fallSpeed);
    }

    private void Start()
    {
        Breached += E_DepthChargeProjectile_Breached;
    }

    private void explode()
    {
        // Skips an explosion that comes due after the object has become inactive.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (Exploded != null)
        {
            Exploded(transform.position, ExplosionSize.hurtPlayers);
        }

        Debug.Log("exploded");

        am.gameObject.SetActive(false);
    }

    private void E_DepthChargeProjectile_Breached(bool toSurface)
    {
        if (!toSurface) //from above
        {
            am.MaxVel = Vector3.forward * underwaterFallSpeed;
            Invoke("explode", Random.Range(0.5f,2));
        }
    }
}
