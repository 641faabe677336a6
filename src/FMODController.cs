/*
 * Keeps one audio helper reachable through Instance and wraps FMOD runtime calls for bus volume
 * and one-shot sounds, either attached to an object or placed at a position.
 */
using FMODUnity;
using UnityEngine;

public class FMODController : MonoBehaviour
{
    public static FMODController Instance { get { return instance; } }
    private static FMODController instance;
    private void Awake()
    {
        // A later instance destroys only its own component, not its GameObject, and the first one
        // stays as Instance.
        if(instance)
        {
            Destroy(this);
        }
        else
        {
            instance = this;
        }
    }

    private void OnDisable()
    {
    }

    public void SetBusVolume(string b, float volume)
    {
        FMOD.Studio.Bus bus = FMODUnity.RuntimeManager.GetBus(b);
        bus.setVolume(volume);
    }



    /// <summary>
    /// Plays only when both a transform and a rigidbody are passed, and the sound follows
    /// attachTo's GameObject. If either is missing, nothing plays.
    /// </summary>
    public void AttemptPlayOneShot(string eventRef, Transform attachTo= null, Rigidbody attachToRb= null)
    {
        if(attachTo && attachToRb)
        FMODUnity.RuntimeManager.PlayOneShotAttached(eventRef, attachTo.gameObject);
    }
    public void AttemptPlayOneShot(string eventRef, Vector3 pos)
    {
        FMODUnity.RuntimeManager.PlayOneShot(eventRef, pos);
    }
}
