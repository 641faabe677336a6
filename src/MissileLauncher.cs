/*
 * Launches each missile in its own coroutine: the Bullet prefab is spawned at the chosen shoot
 * point, and after dropWait seconds its Rigidbody becomes kinematic and its particles start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;
public class MissileLauncher : Shooter
{
    [SerializeField] private float dropWait = 0.3f;
   

    IEnumerator launch(int i)
    {
        // Spawned facing along the shoot point.
        GameObject m = Instantiate(Bullet, shootPoints[i].transform.position, shootPoints[i].rotation);
        yield return new WaitForSeconds(dropWait);
        m.GetComponent<Rigidbody>().isKinematic = true;
        m.GetComponent<ParticleSystem>().Play();
        yield return true;
    }

    protected override void shootBullet(int i)
    {
        StartCoroutine(launch(i));
    }
}
