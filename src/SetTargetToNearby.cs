using UnityEngine;

public class SetTargetToNearby : MonoBehaviour
{
	public float radius = 1000f;

	public LayerMask checkMask;

	public Transform AquireTarget(bool random = true)
	{
		Transform transform = null;
		// The sphere is centred half a radius ahead, so it reaches 1.5 radii forward and only 0.5
		// radii behind.
		Collider[] array = Physics.OverlapSphere(base.transform.position + base.transform.forward * radius * 0.5f, radius, checkMask);
		if (array != null && array.Length > 0)
		{
			float num = float.PositiveInfinity;
			for (int i = 0; i < array.Length; i++)
			{
				float angle = Mathf.Abs(Vector3.Angle(array[i].transform.position - base.transform.position, base.transform.forward));
				// Keeps the collider with the smallest angle off the nose, within 32 degrees and
				// in front of the transform.
				if (angle < num && angle < 32f && base.transform.InverseTransformPoint(array[i].transform.position).z > 0f)
				{
					num = angle;
					transform = array[i].transform;
				}
			}
		}
		if ((bool)transform)
		{
			Debug.Log("Target acquired: " + transform.name);
		}
		// Returns null when nothing qualifies; the random argument is never read.
		return transform;
	}
}
