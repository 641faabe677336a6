/*
 * Walks a character along a NavMesh path to a RunnerMark and turns its head toward a look target.
 * SetTarget stores the mark and BeginPathFollow computes the path. Update then steps the transform
 * toward each corner in turn until the last one, when the footsteps stop, a heel-turn sound plays
 * and Arrived fires. The handler that Start subscribes stops the legacy animation and takes the
 * mark's head-look target. LateUpdate aims the head after the frame's animation.
 */
using FMODUnity;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations;

public class HangarRunner : MonoBehaviour
{
	public delegate void Arrival();

	public NavMeshAgent agent;

	public Transform endPos;

	private NavMeshPath currentPath;

	public Transform head;

	private string endPose;

	[SerializeField]
	private StudioEventEmitter fWalk;

	[SerializeField]
	private StudioEventEmitter fHeelTurn;

	[EventRef]
	[SerializeField]
	private string[] heelTurn;

	public Animation Anim;

	public Animator animator;

	public string aWalk;

	public string aRun;

	public string aIdle;

	public string aAccept;

	public float speed = 25f;

	[SerializeField]
	private float turnSpeed = 1000f;

	[SerializeField]
	private float headLookSpeed = 3f;

	[SerializeField]
	private RunnerMark mark;

	[EventRef]
	[SerializeField]
	private string eWalk;

	[EventRef]
	[SerializeField]
	private string eRun;

	[SerializeField]
	private Transform headTarget;

	private int currentPointOnPath;

	private bool walkThePath;

	private bool allowLook = true;

	private bool targetWithinRange;

	private bool first = true;

	private bool firstLook = true;

	public bool Ready;

	public Transform HeadTarget => headTarget;

	public bool AllowLook
	{
		get
		{
			return allowLook;
		}
		set
		{
			allowLook = value;
		}
	}

	public event Arrival Arrived;

	public void SetTarget(RunnerMark rm)
	{
		mark = rm;
	}

	/// <summary>
	/// Unity also calls Reset in the editor when the component is added or reset.
	/// </summary>
	public void Reset()
	{
		mark = null;
		headTarget = null;
		if (animator)
		{
			animator.Play(aIdle);
		}
	}

	private void arrived()
	{
		if (mark)
		{
			if (Anim)
			{
				Anim.Stop();
			}
			headTarget = mark.HeadLookTarget;
		}
	}

	public void CalcPath()
	{
		currentPath = new NavMeshPath();
		// A new path is walked from its first corner.
		currentPointOnPath = 0;
		// Finds a path from the current position to the mark with area mask 1, so mark must be set
		// first.
		NavMesh.CalculatePath(transform.position, mark.position, 1, currentPath);
		walkThePath = true;
	}

	private void WalkThePath()
	{
		if (currentPath == null || !walkThePath || currentPath.corners.Length == 0)
		{
			return;
		}
		if (!fWalk.IsPlaying())
		{
			// Speeds under 7 walk and all others run; at the default speed of 25 the run event and
			// clip are used.
			fWalk.Event = ((speed < 7f) ? eWalk : eRun);
			fWalk.Play(true);
		}
		if (Anim && aWalk != "" && aRun != "")
		{
			Anim.Play((speed < 7f) ? aWalk : aRun);
		}
		currentPointOnPath = Mathf.Clamp(currentPointOnPath, 0, currentPath.corners.Length - 1);
		Vector3 corner = currentPath.corners[currentPointOnPath];
		Vector3 toCorner = corner - transform.position;
		// A corner counts as reached within 0.075 units. After the last corner the path is
		// dropped, but this frame still turns and moves toward that corner.
		if (Mathf.Abs(toCorner.magnitude) < 0.075f)
		{
			currentPointOnPath++;
			currentPointOnPath = Mathf.Clamp(currentPointOnPath, 0, currentPath.corners.Length);
			if (currentPointOnPath == currentPath.corners.Length)
			{
				currentPath = null;
				walkThePath = false;
				fWalk.Stop();
				if (fHeelTurn != null)
				{
					fHeelTurn.Event = heelTurn[Random.RandomRange(0, heelTurn.Length)];
					fHeelTurn.Play(true);
				}
				if (this.Arrived != null)
				{
					this.Arrived();
				}
			}
		}
		// Slerp clamps its factor to 1, so with turnSpeed 1000 any frame longer than 1 ms turns
		// the runner fully to face the corner.
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(toCorner, Vector3.up), turnSpeed * Time.deltaTime);
		transform.position = Vector3.MoveTowards(transform.position, corner, speed * Time.deltaTime);
	}

	private void headLook()
	{
		if (!head)
		{
			return;
		}
		Vector3 toTarget = Vector3.zero;
		if (headTarget)
		{
			toTarget = headTarget.position - head.position;
			// The head only follows targets within 45 degrees of the body's forward. Otherwise, or
			// when looking is not allowed, it takes the body's direction; both directions are
			// negated before LookRotation.
			targetWithinRange = Vector3.Angle(transform.forward, toTarget) <= 45f;
		}
		else
		{
			targetWithinRange = false;
		}
		Quaternion headRotation = Quaternion.LookRotation((targetWithinRange && allowLook) ? (-toTarget) : (-transform.forward), Vector3.up);
		// The first call snaps the head into place. Later calls turn it by Time.deltaTime *
		// headLookSpeed, about 5% of the way per frame at 60 fps with the default of 3.
		if (firstLook)
		{
			head.rotation = headRotation;
		}
		else
		{
			head.rotation = Quaternion.Slerp(head.rotation, headRotation, Time.deltaTime * headLookSpeed);
		}
		firstLook = false;
	}

	public void BeginPathFollow()
	{
		CalcPath();
	}

	private void Start()
	{
		if (!fWalk)
		{
			fWalk = GetComponent<StudioEventEmitter>();
		}
		if (mark)
		{
			SetTarget(mark);
		}
		Arrived += arrived;
		if (!head)
		{
			head = transform.FindDeepChild("head");
		}
	}

	private void Update()
	{
		if (walkThePath)
		{
			if (animator)
			{
				animator.Play(aRun);
			}
			WalkThePath();
		}
	}

	private void LateUpdate()
	{
		headLook();
	}

	private void OnTriggerEnter(Collider other)
	{
		// Ready is set once the runner enters a collider named goalTrigger and is not cleared
		// anywhere in this class.
		if (other.name == "goalTrigger")
		{
			Ready = true;
		}
	}

	private void OnDrawGizmos()
	{
		// Gizmos draw the path only while walking, as 1-unit spheres: the current corner red and
		// the others yellow.
		if (currentPath == null || !walkThePath || currentPath.corners.Length == 0 || currentPath.corners.Length == currentPointOnPath)
		{
			return;
		}
		Gizmos.color = Color.red;
		for (int i = 0; i < currentPath.corners.Length; i++)
		{
			if (i >= 0 && i < currentPath.corners.Length)
			{
				if (i == currentPointOnPath)
				{
					Gizmos.color = Color.red;
					Gizmos.DrawSphere(currentPath.corners[currentPointOnPath], 1f);
				}
				else
				{
					Gizmos.color = Color.yellow;
					Gizmos.DrawSphere(currentPath.corners[i], 1f);
				}
				continue;
			}
			break;
		}
	}
}
