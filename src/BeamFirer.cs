/*
 * Fires a continuous beam as a Shooter. The shoot coroutine sets shooting, warms up for 0.3 s and
 * raises ShotLaser(true). It then drains Capacity each frame for up to fireDuration, raises
 * ShotLaser(false) and clears shooting after BarrelWait. Update mirrors shooting onto the line
 * renderer and trigger collider, redraws the line along forward and keeps aiming at target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeamFirer : Shooter
{
    public delegate void ShotLaserHandler(bool isOn);
    public event ShotLaserHandler ShotLaser;

    public ParticleSystem[] beginningParticles;
    public ParticleSystem[] duringParticles;
    public ParticleSystem[] endingParticles;

    public float startDelay = 1.0f;
    public float fireDuration = 3.0f;

    public GameObject beamObj;
    public BoxCollider laserTrigger;

    public float laserTelegraphBallSize = 72;

    public float distance = 1000f;

    public Vector3 onoffs = Vector3.zero;

    public LineRenderer lineRenderer;

    bool shooting = false;

    protected override IEnumerator shoot()
    {
        // The shooting flag stops overlapping beams: a call during a beam or with no Capacity
        // falls straight through to the final yield.
        if (!shooting && Capacity > 0)
        {
            shooting = true;
            if (target)
                transform.LookAt(target.position + Random.insideUnitSphere);
            if (fAudio)
                fAudio.Play();
            foreach (var item in beginningParticles)
            {
                item.Play();
            }
            foreach (var item in beginningParticles)
	        {
                item.Play();
	        }
            yield return new WaitForSeconds(0.3f);

            if (ShotLaser != null)
                ShotLaser(true);

            foreach (var item in duringParticles)
            {
                item.Play();
            }
            float t = Time.time;
            // Ends at fireDuration or when Capacity runs out; e.g. Capacity 2 draining 1 per
            // second stops after about 2 s even with a fireDuration of 3.
            while (Time.time - t < fireDuration && Capacity > 0)
            {
                Capacity = Mathf.Clamp(Capacity - CapacityDrain * Time.deltaTime, 0, float.PositiveInfinity);
                yield return new WaitForEndOfFrame();
            }
            foreach (var item in duringParticles)
            {
                item.Stop();
            }
            foreach (var item in endingParticles)
            {
                item.Play();
            }

            if (fAudio)
                fAudio.Stop();
            if (ShotLaser != null)
                ShotLaser(false);
            // shooting stays true through this wait, so Update keeps the line and trigger on until
            // it ends.
            yield return new WaitForSeconds(BarrelWait);
            shooting = false;
            lineRenderer.enabled = false;
        }
        yield return true;
    }

    private void Update()
    {
        // Line and trigger stay on for as long as shooting is true, warm-up included.
        laserTrigger.enabled = lineRenderer.enabled = shooting;
        lineRenderer.SetPositions(new Vector3[] { transform.position, transform.position + transform.forward * distance });
        if (target)
        {
            // Re-aims only at targets in front and within distance; otherwise the current aim is
            // kept, and with no target the beam faces its parent's forward.
            if (Mathf.Abs(Vector3.Angle(target.position - transform.position, transform.forward)) < 90)
            {
                if ((target.position - transform.position).magnitude<distance)
                {
                    transform.LookAt(target.position + Random.insideUnitSphere);
                } 
            }
        }
        else
        {
            transform.localRotation = Quaternion.identity;
        }
    }
}
