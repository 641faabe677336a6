/*
 * Replays a pooled object's effects each time it is reused. The first OnEnable is skipped, so
 * creating the object plays nothing. Each later enable clears and restarts every particle system
 * and plays the audio after 0.05 s, and OnDisable stops and clears the particles.
 */
using UnityEngine;

public class PooledObj : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem[] particles;
    [SerializeField]
    private AudioSource audio;

    private bool first = true;

    private void OnEnable()
    {
        if (first) { first = false; return; }
        if (particles != null)
        {
            foreach (var particle in particles)
            {
                particle.Stop();
                particle.Clear();
                particle.Play();
            }
        }

        if (audio)
        {
            audio.PlayDelayed(0.05f);
            // play any sounds we have

        }
    }

    private void OnDisable()
    {
        if (particles != null)
        {
            foreach (var particle in particles)
            {
                particle.Stop();
                particle.Clear();
            }
        }
    }
}
