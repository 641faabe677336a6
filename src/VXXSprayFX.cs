/*
 * Plays the particle system once, on the first frame the object rises above activationHeight. It
 * never plays again after that.
 */
using UnityEngine;

public class VXXSprayFX : MonoBehaviour
{
    [SerializeField] private ParticleSystem fx;
    [SerializeField] private float activationHeight;
    private bool played = false;

    private void OnValidate()
    {
        fx = GetComponent<ParticleSystem>();
    }
    private void Update()
    {
        if (played) return;

        if (transform.position.y > activationHeight)
        {
            played = true;
            fx.Play();
        }
    }
}
