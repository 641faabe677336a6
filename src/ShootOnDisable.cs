using UnityEngine;

/// <summary>
/// Fires every listed shooter when the AutoMove's Died event is raised.
/// </summary>
public class ShootOnDisable : MonoBehaviour
{
	[SerializeField] private AutoMove auto;

	[SerializeField] private Shooter[] shooters;

	private bool first = true;

	private void OnEnable()
	{
		if ((bool)auto)
		{
			auto.Died += died;
		}
	}

	private void OnDisable()
	{
		if ((bool)auto)
		{
			auto.Died -= died;
		}
	}

	private void died()
	{
		Debug.Log("???????");
		Shooter[] array = shooters;
		foreach (Shooter shooter in array)
		{
			shooter.ShootImmediate();
		}
	}
}
