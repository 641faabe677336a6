/*
 * Picks the checkMask collider nearest to straight ahead that lies within 32 degrees of forward
 * and in front of this transform, and returns its Transform or null.
 */
using UnityEngine;

public class SetTargetToNearby : MonoBehaviour
{
	public float radius = 1000f;

	public LayerMask checkMask;

	public Transform AquireTarget(bool random = true)
	{
		Transform bestTarget = null;
		// The sphere's centre sits half a radius ahead. With radius 1000 it reaches 1500 units
		// forward and 500 units behind, and the z test below drops anything behind.
		Collider[] candidates = Physics.OverlapSphere(transform.position + transform.forward * radius * 0.5f, radius, checkMask);
		if (candidates != null && candidates.Length > 0)
		{
			float bestAngle = float.PositiveInfinity;
			for (int i = 0; i < candidates.Length; i++)
			{
				float angle = Mathf.Abs(Vector3.Angle(candidates[i].transform.position - transform.position, transform.forward));
				// The comparison is strict, so on an equal angle the earlier candidate is kept.
				if (angle < bestAngle && angle < 32f && transform.InverseTransformPoint(candidates[i].transform.position).z > 0f)
				{
					bestAngle = angle;
					bestTarget = candidates[i].transform;
				}
			}
		}
		if (bestTarget)
		{
			Debug.Log("Target acquired: " + bestTarget.name);
		}
		return bestTarget;
	}
}
