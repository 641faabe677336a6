/*
 * Drives a ship's visuals from flight state. Throttle sets thruster particle lifetimes,
 * SwapThrusters picks the above- or below-water set, and UpdateControlSurfaces feeds pitch, yaw
 * and roll to the Animator. PlayBoost turns the boost renderers on and records the time.
 * UpdateControlSurfaces turns them off on its first call more than 0.2 seconds later, so the flash
 * lasts only while that method keeps being called.
 */
using UnityEngine;

public class ShipDisplay : MonoBehaviour
{
	[SerializeField] private ParticleSystem[] pBoostHit;

	[SerializeField] private ParticleSystem[] submergedThrusters;

	[SerializeField] private ParticleSystem[] airThrusters;

	public Animator anim;

	private float pitch;

	private float yaw;

	private float roll;

	public bool animate;

	[SerializeField] private MeshRenderer[] thrusters;

	[SerializeField] private MeshRenderer[] bubbleThrusters;

	[SerializeField] private MeshRenderer[] mrBoostHit;

	private float timeLastBoosted;

	public void Activate(bool b)
	{
		gameObject.SetActive(b);
	}

	public void Throttle(float t)
	{
		if (submergedThrusters.Length != 0)
		{
			for (int i = 0; i < submergedThrusters.Length; i++)
			{
				// Throttle in the range 0 to 1 is remapped to a start lifetime of 0 to 0.1 seconds
				// for both thruster sets.
				submergedThrusters[i].startLifetime = Consts.Remap(t, 0f, 1f, 0f, 0.1f);
			}
		}
		if (airThrusters.Length != 0)
		{
			for (int j = 0; j < airThrusters.Length; j++)
			{
				airThrusters[j].startLifetime = Consts.Remap(t, 0f, 1f, 0f, 0.1f);
			}
		}
	}

	public void PlayBoost()
	{
		if (anim)
		{
			anim.SetTrigger("boost");
		}
		timeLastBoosted = Time.time;
		for (int i = 0; i < mrBoostHit.Length; i++)
		{
			mrBoostHit[i].enabled = true;
		}
	}

	public void SwapThrusters(bool submerged)
	{
		if (submerged)
		{
			// One set plays and the other stops, so only the set for the current medium emits. A
			// null airThrusters returns early after the submerged set is handled.
			if (submergedThrusters != null)
			{
				for (int i = 0; i < submergedThrusters.Length; i++)
				{
					submergedThrusters[i].Play();
				}
			}
			if (airThrusters == null)
			{
				return;
			}
			for (int j = 0; j < airThrusters.Length; j++)
			{
				airThrusters[j].Stop();
			}
		}
		else
		{
			if (submergedThrusters != null)
			{
				for (int k = 0; k < submergedThrusters.Length; k++)
				{
					submergedThrusters[k].Stop();
				}
			}
			if (airThrusters == null)
			{
				return;
			}
			for (int l = 0; l < airThrusters.Length; l++)
			{
				airThrusters[l].Play();
			}
		}
	}

	public void UpdateControlSurfaces(float p, float y, float r)
	{
		pitch = p;
		yaw = y;
		roll = r;
		// anim is only touched when animate is set, so animate must stay false if no Animator is
		// assigned.
		if (animate)
		{
			anim.SetFloat("pitch", pitch);
			anim.SetFloat("yaw", yaw);
			anim.SetFloat("roll", roll);
		}
		// This compares against the time PlayBoost stored, so the boost renderers stay on for at
		// least 0.2 seconds.
		if (Time.time - timeLastBoosted > 0.2f)
		{
			for (int i = 0; i < mrBoostHit.Length; i++)
			{
				if (mrBoostHit[i].enabled)
				{
					mrBoostHit[i].enabled = false;
				}
			}
		}
	}
}
