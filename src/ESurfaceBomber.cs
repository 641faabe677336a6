/*
 * Flies the bomber in repeated bombing runs over the locked target's position. While bombing, it
 * dives when above 1500. Otherwise it steers toward a point at height 1000 above the target and
 * asks the depth charge to drop within 2000 units, counting only accepted drops. After the run it
 * noses up toward a far point, and on arriving it starts a new run if a target is locked. Every
 * frame it moves toward the current point.
 */
using UnityEngine;

public class ESurfaceBomber : EnemyBase
{
    private bool bombing = true;
    [SerializeField]
    private AutoMove am;
    [SerializeField]
    private E_DepthCharge depthCharge;
    private Vector3 target;

    private bool aligned;

    private Vector3 playerPos;

    private float timeFinishedDropping;
    private int dropped;

    protected override void Start()
    {
        base.Start();
        me.onDestroyed += Me_onDestroyed;
        Breached += ESurfaceBomber_Breached;
    }

    private void ESurfaceBomber_Breached(bool toSurface)
    {
        // Cuts AutoMove's initial velocity to a fifth on each breach, in either direction.
        am.InitVel *= 0.2f;
    }

    private void Me_onDestroyed(Destructible d, int lastHitLayer)
    {
        Trans.Rotate(Random.Range(15f, 35f), Random.Range(2f, 35f), Random.Range(-35f, 35f), Space.Self);
    }

    private void setTarget()
    {
        if (locker.Target)
        {
            playerPos = locker.Target.Trans.position;
            // With no locked target, the bomber keeps its retreat point and stays there.
            dropped = 0;
            bombing = true;
        }   
    }

    public override void UpdateMe()
    {
        base.UpdateMe();
        if (locker.Target)
        {
            playerPos = locker.Target.Trans.position;
        }

        

        if (bombing)
        {
            // Three drops followed by a 2 s pause end the bombing run. The bomber then heads for a
            // point 2000 to 3000 units off on both x and z, at height 1000, from this frame on.
            if (dropped>=3 && Time.time - timeFinishedDropping > 2)
            {
                bombing = false;
                target = new Vector3(playerPos.x + (Random.Range(2, 4) * 1000), 1000, playerPos.z + (Random.Range(2, 4) * 1000));
            }

            else if (Trans.position.y > 1500)
            {
                aligned = false;
                Trans.forward = Vector3.Lerp(Trans.forward, Vector3.down, Time.deltaTime * 3);
            }
            else
            {
                target = new Vector3(playerPos.x, 1000, playerPos.z);

                transform.forward = Vector3.Lerp(Trans.forward, target - Trans.position, Time.deltaTime * 3);


                // Distance is measured only horizontally, because the target is lifted to the
                // bomber's own height.
                if ((new Vector3(target.x, Trans.position.y, target.z) - Trans.position).magnitude < 2000) //if close to target area
                {
                    // Drop refuses while the previous telegraph is running, so accepted drops are
                    // at least telegraphWait apart.
                    if (depthCharge.Drop(playerPos))
                    {
                        dropped++;

                        if (dropped == 3)
                        {
                            timeFinishedDropping = Time.time;
                        }
                    }

                }
            }
        }
        else
        {
            Trans.forward = Vector3.Lerp(Trans.forward, Vector3.up, Time.deltaTime * 3);

            if ((target - me.Trans.position).magnitude < 10) //if close to target area
            {
                setTarget();
            }
        }

        // Speed is the distance clamped to 1000..3000 per second. For example, 5000 away gives
        // 3000/s and 1500 away gives 1500/s. MoveTowards never overshoots, so the 10-unit arrival
        // check is reached.
        me.Trans.position = Vector3.MoveTowards(me.Trans.position, target, Mathf.Clamp((target - me.Trans.position).magnitude, 1000,3000)*Time.deltaTime);
    }

}
