/*
 * Sinks a hover tank once its Destructible dies. The death handler tilts it at random and picks
 * random spin rates, then UpdateMe spins and lowers it each frame until a trigger on layer 9 marks
 * it beached.
 */
using UnityEngine;

public class EHoverTank : EnemyBase
{
    private bool destroyed;
    private bool beached;

    private float deathRotY;
    private float deathRotX;
    private float timeSunk;

    protected override void Start()
    {
        base.Start();
        me.onDestroyed += Me_onDestroyed;
    }

    private void Me_onDestroyed(Destructible d, int lastHitLayer)
    {
        destroyed = true;

        timeSunk = Time.time;
        // The int overloads give whole-degree rates of -25..24 and -180..179 degrees per second,
        // later scaled by deltaTime.
        deathRotX = Random.Range(-25, 25);
        deathRotY = Random.Range(-180, 180);
        transform.Rotate(Random.Range(5f, 10f), Random.Range(2f, 15f), Random.Range(-5f, 5f), Space.Self);
    }

    protected override void OnEnable()
    {
        // Clearing destroyed and beached lets a pooled tank come back upright and sink again.
        destroyed = false;
        beached = false;
    }

    public override void UpdateMe()
    {
        base.UpdateMe();
        if (destroyed)
        {
            // vel climbs from 0 to 1.5 over the first 1.5 s after death, so the sinking speed
            // rises from 0 to 37.5 units per second.
            float vel = Mathf.Clamp(Time.time - timeSunk, 0, 1.5f);

            if (!beached)
            {
                transform.Rotate(deathRotX*Time.deltaTime, deathRotY*Time.deltaTime, 0, Space.World);
                transform.Translate(Vector3.down * 25 * Time.deltaTime*vel, Space.World); //sink slower first
            }
        }
    }

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);

        if (destroyed)
        {
            if (other.gameObject.layer == 9) //in water
            {
                // Once beached, the tank stops moving and stays where it is.
                beached = true;
            }
        }

    }
}
