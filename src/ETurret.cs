/*
 * A ground turret. Awake snaps it onto layer-9 ground and sets SelfLock. Start hooks its death and
 * the TriggerLocker's Locked event. While alive and locked, each UpdateMe eases the first shooter
 * toward a point ahead of the target and shoots.
 */
using UnityEngine;

public class ETurret : EnemyBase
{
    public TriggerLocker tLocker;

    private Transform target;
    
    private bool locked;
    private bool dead;

    private Vector3 aimPoint;
    
    private void Awake()
    {
        SelfLock = true;

        RaycastHit hit;
        // The turret is snapped to the ground on layer 9 found from 1000 above it to 1000 below it.
        if (Physics.Raycast(transform.position + Vector3.up * 1000, Vector3.down, out hit,2000,1<<9))
        {
            transform.position = hit.point;
        }
    }

    protected override void Start()
    {
        base.Start();
        me.onDestroyed += Me_onDestroyed;
        tLocker.Locked += Locker_Locked;
    }

    private void Locker_Locked(Transform t)
    {
        // ReferenceEquals tests for a real null reference, so only Locked with null clears the
        // lock.
        locked = !ReferenceEquals(t, null);
        target = t;
    }

    private void Me_onDestroyed(Destructible d, int lastHitLayer)
    {
        dead = true;
    }

    public override void UpdateMe()
    {
        base.UpdateMe();
        if (!dead)
        {
            if (locked)
            {
                if (shooters[0])
                {
                    // Leads the target by a fixed 200 units along its forward, whatever its speed.
                    aimPoint = tLocker.Target.position + tLocker.Target.forward * 200;
                    shooters[0].target = tLocker.Target;

                    Quaternion targetRot = Quaternion.LookRotation(aimPoint - shooters[0].transform.position);
                    // At 60 fps the factor is about 0.17, so the aim covers roughly a sixth of the
                    // remaining turn each frame.
                    shooters[0].transform.rotation = Quaternion.Lerp(shooters[0].transform.rotation, targetRot, Time.deltaTime * 10);

                    Shoot(0);
                }
            }
        }
    }
}
