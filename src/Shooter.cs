using System.Collections;
using FMODUnity;
using UnityEngine;

/// <summary>
/// Weapon base: a shot spawns Bullet at every shoot point on this shooter's layer, aimed at the
/// target when there is one, uses one ammo and then waits BarrelWait before the next.
/// </summary>
public class Shooter : MonoBehaviour
{
    public GameObject Bullet;
    public Transform[] shootPoints;
    public Transform target;
    /// <summary>
    /// Layer given to spawned bullets; EnemyBase and PlayerFlyer set it by side.
    /// </summary>
    public int layer;

    public FiringType firingType;
    public int Ammo;
    public float Capacity;
    public float MaxCapacity = 100f;
    public float CapacityDrain = 10f;
    public float BarrelWait = 0.2f;
    public bool canShoot = true;
    /// <summary>
    /// Rewired action that keeps a held weapon firing.
    /// </summary>
    public string fireButton = "Fire1";

    public StudioEventEmitter fAudio;
    [EventRef] public string aFireHit;

    public void SetFireButton(int i)
    {
        fireButton = "Fire" + (i + 1);
    }

    public void Shoot()
    {
        if (canShoot)
            StartCoroutine(shoot());
    }

    /// <summary>
    /// Fires every shoot point at once, ignoring ammo and the barrel wait (death and timed volleys).
    /// </summary>
    public void ShootImmediate()
    {
        fire();
    }

    protected virtual IEnumerator shoot()
    {
        if (canShoot && Ammo > 0)
        {
            canShoot = false;
            Ammo--;
            fire();
            yield return new WaitForSeconds(BarrelWait);
            canShoot = true;
        }
    }

    void fire()
    {
        if (fAudio)
            fAudio.Play();
        for (int i = 0; i < shootPoints.Length; i++)
            shootBullet(i);
    }

    protected virtual void shootBullet(int i)
    {
        Transform p = shootPoints[i];
        Quaternion rot = target ? Quaternion.LookRotation(target.position - p.position) : p.rotation;
        GameObject b = Instantiate(Bullet, p.position, rot);
        b.layer = layer;
        AutoMove am = b.GetComponent<AutoMove>();
        if (am)
            am.target = target;
    }
}
