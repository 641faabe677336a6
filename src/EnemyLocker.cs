/*
 * Tracks whether the Destructible me holds a lock on target: locked while the target is within
 * maxLockDistance with HP above 0, and actively targeted while it is also in front within 25°. The
 * static EnemyLockedOn event announces each entry into that cone and each loss of the lock with
 * null.
 */
using UnityEngine;

public class EnemyLocker : MonoBehaviour
{
    [SerializeField] private float maxLockDistance = 1000;

    [SerializeField] private Destructible me;
    [SerializeField] private Destructible target;
    [SerializeField] private Destructible activeTarget;

    private bool locked;
    private bool activeTargeting;

    public delegate void EnemyLock (Destructible enemy, Destructible lockedOnTo);

    public static event EnemyLock EnemyLockedOn;

    public Destructible Target
    {
        get
        {
            return target;
        }
    }

    public Destructible ActiveTarget
    {
        get
        {
            return activeTarget;
        }
    }

    public bool Locked
    {
        get
        {
            return locked;
        }
    }

    public float MaxLockDistance
    {
        get
        {
            return maxLockDistance;
        }
    }

    public void SetTarget(Destructible d)
    {
        // Null clears the lock and tells listeners at once; any target must come into the active
        // cone again to raise its lock.
        locked = (d != null);
        target = d;
        activeTargeting = false;
        activeTarget = null;
        // A new non-null target is announced only once updateLock sees it in the cone.
        if (!d)
        {
            EnemyLockedOn?.Invoke(me, null);
        }
    }

    void updateLock()
    {
        // A destroyed target reads as null here too, so this path raises no release.
        if (!target)
        {
            return;
        }

        if ((target.transform.position - transform.position).magnitude < maxLockDistance && target.HP > 0)
        {
            locked = true;
            if (transform.InverseTransformPoint(target.transform.position).z > 0 && Vector3.Angle(target.transform.position - transform.position, transform.forward) < 25)
            {
                // Fires only on entering the cone; leaving clears activeTargeting but keeps
                // activeTarget, so re-entry announces again.
                if (!activeTargeting)
                {
                    activeTargeting = true;
                    activeTarget = target;
                    if (EnemyLockedOn != null)
                        EnemyLockedOn(me, activeTarget);
                }
            }
            else
            {
                activeTargeting = false;
            }
        }
        else if (locked)
        {
            locked = false;
            activeTargeting = false;
            activeTarget = null;
            if (EnemyLockedOn != null)
                EnemyLockedOn(me, null);
        }
    }

    private void OnDestroy()
    {
        // Tells listeners this locker holds nothing any more.
        if (EnemyLockedOn != null)
            EnemyLockedOn(me, null);
    }

    private void Update()
    {
        updateLock();
    }
}
