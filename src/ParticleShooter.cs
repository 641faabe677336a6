/*
 * Continuous-fire weapon. While fire is held, the shoot coroutine casts from the first shoot point
 * each frame, damages a Destructible it hits within a cone, builds heat and spends ammo. After the
 * burst it waits coolDown before firing is allowed again. Update cools heat only while firing is
 * allowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class ParticleShooter : Shooter
{
    public float burstDuration = 1.0F;
    public ParticleSystem[] weaponParticles;
    public float coolDown = 0;
    public float coolDownFactor = 1.5F;
    public float maxHeat = 1.25F;
    public float damage = 2;
    public LayerMask hitMask;
    public Vector3 checkBox;
    public float angle = 10F;
    Player player;
    public bool useRayInstead;
    float heat = 0;
    public int fireRate = 3;
    protected override IEnumerator shoot()
    {
        // A call while firing is blocked, too hot or out of ammo does nothing and finishes at
        // once.
        if (canShoot && heat < maxHeat && Ammo > 0)
        {
            canShoot = false;
            if (player == null)
            {
                player = ReInput.players.GetPlayer(0);
            }
            float timeLeft = burstDuration;
            foreach (ParticleSystem p in weaponParticles)
            {
                p.Play();
            }
            if (fAudio)
            {
                fAudio.Event = aFireHit;
                fAudio.Play();
            }
            
            int frame = 0;
            // When layer is 12 the button is not required, and each frame the burst continues with
            // 60% chance. Heat grows by frame time, so from cold a maxHeat of 1.25 allows about
            // 1.25 seconds of fire.
            while (heat < maxHeat && (player.GetButton(fireButton) || (layer == 12 && Random.value < 0.6F)) && Ammo > 0)
            {
                timeLeft -= Time.deltaTime;
                heat += Time.deltaTime;
                frame++;
                RaycastHit hit;
                if (useRayInstead)
                {
                    if (Physics.Raycast(shootPoints[0].position, shootPoints[0].forward, out hit, checkBox.z, hitMask))
                    {
                        Debug.Log("Hit: " + hit.transform.name);
                        // Hits count only if the hit object's position, not the hit point, is
                        // within angle degrees of the shoot direction; damage is truncated to int,
                        // so 2.7 would deal 2.
                        if (Mathf.Abs(Vector3.Angle((hit.transform.position - shootPoints[0].position), shootPoints[0].forward)) < angle)
                        {
                            Destructible d = hit.transform.GetComponent<Destructible>();
                            if (d)
                            {
                                d.Hit((int)damage, layer);
                            }
                        }
                    }
                }
                else
                {
                    // BoxCast takes half extents, and checkBox.z is the cast distance. If this
                    // narrow box misses, a second cast with x and y 20 times larger is tried.
                    if (Physics.BoxCast(shootPoints[0].position, new Vector3(checkBox.x, checkBox.y, 1), shootPoints[0].forward, out hit, Quaternion.LookRotation(shootPoints[0].forward), checkBox.z, hitMask))
                    {

                        if (Mathf.Abs(Vector3.Angle(hit.transform.position - shootPoints[0].position, shootPoints[0].forward)) < angle)
                        {
                            Destructible d = hit.transform.GetComponent<Destructible>();
                            if (d)
                            {
                                d.Hit((int)damage, layer);
                            }
                        }
                    }
                    else if (Physics.BoxCast(shootPoints[0].position, new Vector3(checkBox.x * 20, checkBox.y * 20, 1), shootPoints[0].forward, out hit, Quaternion.LookRotation(shootPoints[0].forward), checkBox.z, hitMask))
                    {
                        if (Mathf.Abs(Vector3.Angle(hit.transform.position - shootPoints[0].position, shootPoints[0].forward)) < angle)
                        {
                            Destructible d = hit.transform.GetComponent<Destructible>();
                            if (d)
                            {
                                d.Hit((int)damage, layer);
                            }
                        }
                    }
                }
                
                // frame is 1 on the first pass, so with fireRate 3 ammo drops on frames 3, 6, 9
                // and so on; fireRate must be non-zero.
                if (frame % fireRate == 0)
                {
                    Ammo -= 1;
                }
                Ammo = Ammo < 0 ? 0 : Ammo;
                yield return new WaitForEndOfFrame();
            }

            if (fAudio)
            {
                fAudio.Stop();
            }
            foreach (ParticleSystem p in weaponParticles)
            {
                p.Stop();
            }
            yield return new WaitForSeconds(coolDown);
            canShoot = true;
        }
        yield return true;
    }

    void Update()
    {
        if (canShoot)
        {
            // Frame-rate dependent easing toward 0: at 60 fps with coolDownFactor 1.5, t is 0.025,
            // so heat loses 2.5% of itself per frame.
            heat = Mathf.Lerp(heat, 0, Time.deltaTime * coolDownFactor);
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(1, 1, 1, 0.5F);

        // Draws a cube of size checkBox, centred half the cast distance ahead along this object's
        // forward.
        Gizmos.DrawCube(shootPoints[0].position + transform.forward * checkBox.z * 0.5F, checkBox);
    }

}
