/*
 * Fires every assigned Shooter each time the linked AutoMove raises Died. It subscribes only while
 * enabled and only if an AutoMove is assigned.
 */
using UnityEngine;

public class ShootOnDisable : MonoBehaviour
{
	[SerializeField] private AutoMove auto;

	[SerializeField] private Shooter[] shooters;

	private bool first = true;

	private void OnEnable()
	{
		if (auto)
		{
			auto.Died += died;
		}
	}

	private void OnDisable()
	{
		if (auto)
		{
			auto.Died -= died;
		}
	}

	private void died()
	{
		Debug.Log("???????");
		foreach (Shooter shooter in shooters)
		{
			shooter.ShootImmediate();
		}
	}
}
