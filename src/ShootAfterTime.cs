/*
 * Fires every assigned Shooter once, shootWait seconds after this component is enabled. Disabling
 * re-arms the shot for the next enable.
 */
using UnityEngine;

public class ShootAfterTime : MonoBehaviour
{
	public float shootWait = 1f;

	[SerializeField] private Shooter[] shooters;

	private bool shot;

	private float shootTime;

	private void OnEnable()
	{
		shootTime = Time.time;
	}

	private void OnDisable()
	{
		shootTime = Time.time;
		shot = false;
	}

	private void Update()
	{
		// The test is strictly greater, so with shootWait 1 the shot happens on the first frame
		// more than a second after enabling.
		if (Time.time - shootTime > shootWait && !shot)
		{
			foreach (Shooter shooter in shooters)
			{
				shooter.ShootImmediate();
			}
			shot = true;
		}
	}
}
