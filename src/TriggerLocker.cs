/*
 * Holds one collider at a time that enters this trigger from layers 17, 18 or 19 and reports it
 * through Locked. When that same collider exits, Target is cleared and Locked fires with null.
 */
using UnityEngine;

public class TriggerLocker : MonoBehaviour
{
    public delegate void Locker(Transform t);
    public event Locker Locked;

    private Transform target;
    public Transform Target { get { return target; } }

    private void OnTriggerEnter(Collider other)
    {
        int layer = other.gameObject.layer;
        if (layer == 17 || layer == 18 || layer == 19)
        {
            // A target is recorded only while Locked has a subscriber, and later arrivals are
            // ignored until the current target exits.
            if (Locked != null && target == null)
            {
                target = other.transform;
                Locked(target);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (target == null)
        {
            return;
        }

        if (other.transform == target)
        {
            target = null;
            if (Locked != null)
            {
                Locked(null);
            }
        }
    }
}
