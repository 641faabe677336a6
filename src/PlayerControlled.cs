/*
 * Base class for player-driven behaviours that holds an active flag and a target, with Stun, Kill
 * and SetInput doing nothing unless overridden.
 */
using UnityEngine;

public abstract class PlayerControlled : MonoBehaviour
{
    [SerializeField]
    protected bool active;
    protected Transform target;
    protected Destructible dTarget;

    /// <summary>
    /// Sets the Destructible and Transform together so they refer to the same target.
    /// </summary>
    public void SetTarget(Destructible dt, Transform t)
    {
        dTarget = dt;
        target = t;
    }

    public void ToggleActive(bool b)
    {
        active = b;
    }

    public virtual void Stun(float duration)
    {

    }
    public virtual void Kill()
    {

    }
    public virtual void SetInput()
    {

    }

}
