/*
 * Marks a spot in the scene, drawn as a 0.5-radius gizmo sphere. Its position and rotation come
 * from the orientation transform, or from its own transform when none is assigned.
 */
using UnityEngine;

public class RunnerMark : MonoBehaviour {
	[SerializeField] private Color color = Color.green;
	[SerializeField] private string friendlyName = "position name";
	[SerializeField] private Transform orientation;
	[SerializeField] private Transform headLookTarget;
	public Transform HeadLookTarget{ get { return headLookTarget; } }
	public string animationPose;

	void Awake(){
		if (!orientation)
			orientation = transform;
	}

	void OnDrawGizmos(){
		Gizmos.color = color;
		Gizmos.DrawSphere (transform.position, 0.5f);
	}

	public Vector3 position{
		get{ return orientation.position; }
	}

	public Vector3 rotation{
		get{ return orientation.eulerAngles; }
	}
}
