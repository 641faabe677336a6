/*
 * Flies a ship by moving its own transform directly rather than through physics forces. SetInput
 * stores stick, throttle, boost and lock values. Steer turns the ship from them, either in a free
 * six-axis mode or in a novice mode that steers a flat heading plus a pitch blend. Fly adds
 * throttle thrust and moves the transform with raycast checks that slide along or push off
 * surfaces. Fly takes lockHeading from the Submersible on the same object each call, so being
 * above water switches on gravity and doubled turn rates and stops thrust.
 */
using UnityEngine;
using UnityEngine.Events;

public class SixDOFFlyer : PlayerControlled
{
	public delegate void HardLandingStarter();

	public Transform me;

	public Transform rollOffsetPoint;

	public Transform display;

	public Rigidbody rb;

	[SerializeField] private float baseSpeed;

	[SerializeField] private float boostFactor;

	[SerializeField] private float accel;

	[SerializeField] private float turnSpeed;

	[SerializeField] private float rollSpeed;

	[SerializeField] private float gravSpeed;

	[SerializeField] private float maxDepth = 3000f;

	private Vector3 heading;

	private Vector3 nextVel;

	/// <summary>
	/// This holds the normal of the latest surface hit in move, and Steer eases it back to zero.
	/// </summary>
	public Vector3 ScrapingOffset;

	private Vector3 scrapePoint;

	private float speed;

	private float throttle;

	private float throttlePad;

	private float throttleInPad;

	/// <summary>
	/// Raw throttle input from SetInput in the range -1 to 1. getThrottle remaps it, and
	/// moveRelativeToTarget uses it as vertical strafe.
	/// </summary>
	private float throttleIn;

	private float pitch;

	private float yaw;

	private float roll;

	public Vector3 lastPos;

	private float lastThrottleSign;

	private bool boosting;

	/// <summary>
	/// True above water: gravity applies in move, turn factors double, and throttledFlight adds no
	/// thrust.
	/// </summary>
	private bool lockHeading = true;

	private bool gravEnabled = true;

	private bool scraping;

	private float throttleTarget = 0.8f;

	/// <summary>
	/// This starts 5 seconds in the past so thrust is at full strength from the start. Stall resets
	/// it to now.
	/// </summary>
	private float stallTime = -5f;

	public float pivotSpeed = 5f;

	private Quaternion noviceHeadingQ;

	private Vector3 xzHeading;

	private Vector3 vertHeading;

	private Vector3 noviceHeading;

	private float xzHeadingAng;

	private float novicePitch;

	private float novicePitchDelta;

	private float xzDelta;

	private float nv;

	private float lX;

	private float lY;

	private float lR;

	private float lockFactor;

	/// <summary>
	/// Pitch and yaw inertia accumulate stick input in Steer and decay there. flightAim reads them
	/// clamped to the range -1 to 1.
	/// </summary>
	private float pitchInertia;

	private float rollInertia;

	private float yawInertia;

	private float rollAmt;

	private float displayRoll;

	private bool novice;

	private float correctionFactor;

	private float dWX;

	private float dWY;

	/// <summary>
	/// This is a per-frame displacement, not a per-second velocity. move clamps it using deltaTime
	/// and translates by it directly.
	/// </summary>
	private Vector3 vel;

	/// <summary>
	/// Velocity pushed in from outside through AddInertia, in units per second. It is kept apart
	/// from vel and decays in move.
	/// </summary>
	private Vector3 outsideInertia;

	private bool trackingThisFrame;

	private Submersible sub;

	public float Throttle => throttle;

	public float Pitch => pitch;

	public float Yaw => yaw;

	public float Roll => roll;

	public bool Novice
	{
		get
		{
			return novice;
		}
		set
		{
			novice = value;
		}
	}

	public bool Scraping => scraping;

	public Vector3 ScrapePoint => scrapePoint;

	public event HardLandingStarter HardLander;

	private void SetAboveWater(bool l)
	{
		lockHeading = l;
	}

	/// <summary>
	/// Accel is divided by the difficulty modifier and the turn and roll speeds are multiplied by
	/// it. A modifier of 2 therefore turns twice as fast and reaches the target throttle at half
	/// the rate. Speed and depth are copied unchanged.
	/// </summary>
	public void ApplyStats(ShipStats stats, float overallDiffMod = 1f)
	{
		baseSpeed = stats.Speed;
		accel = stats.Accel / overallDiffMod;
		turnSpeed = stats.Yaw * overallDiffMod;
		rollSpeed = stats.Roll * overallDiffMod;
		maxDepth = stats.MaxDepth;
	}

	public void SetInput(float throttle, float throttlePad, float pitch, float yaw, float roll, bool boosting, bool lockHeading)
	{
		throttleIn = throttle;
		throttleInPad = throttlePad;
		this.pitch = pitch;
		// In novice mode the roll stick also drives yaw.
		this.yaw = ((!novice) ? yaw : roll);
		this.roll = roll;
		this.boosting = boosting;
		// Fly overwrites this from the Submersible, so the value passed here only holds until the
		// next Fly.
		this.lockHeading = lockHeading;
	}

	private float getThrottle()
	{
		// Throttle input -1 maps to 0.45 and 1 maps to 1, so even full reverse still flies forward
		// at 45 percent of base speed.
		throttleTarget = Consts.Remap(throttleIn, -1f, 1f, 0.45f, 1f);
		throttle = Mathf.Lerp(throttle, throttleTarget, accel * Time.deltaTime);
		return baseSpeed * throttle;
	}

	public void Stall()
	{
		stallTime = Time.time;
	}

	private void flightAim()
	{
		if (!me || !active)
		{
			return;
		}
		float clampedYaw = Mathf.Clamp(yawInertia, -1f, 1f);
		float clampedPitch = Mathf.Clamp(pitchInertia, -1f, 1f);
		rollAmt = Mathf.Clamp(rollAmt, roll, Time.deltaTime * 10f);
		// lX, lY and lR smooth the clamped pitch inertia, yaw inertia and negated roll input at
		// rate 5. These smoothed values, not the raw input, drive the rotations below.
		lX = Mathf.Lerp(lX, clampedPitch, 5f * Time.deltaTime);
		lY = Mathf.Lerp(lY, clampedYaw, 5f * Time.deltaTime);
		lR = Mathf.Lerp(lR, 0f - roll, Time.deltaTime * 5f);
		lockFactor = (lockHeading ? 2f : 1f);
		correctionFactor = Mathf.Lerp(correctionFactor, (Mathf.Abs(pitch) > 0.5f) ? 0f : 1f, 0.1f);
		if (novice)
		{
			// Novice pitch is a blend value from -1 to 1, not an angle. Input pushes it, doubled
			// above water, and above water it also drifts toward -1 at 0.5 per second.
			novicePitch = Mathf.SmoothDamp(novicePitch, novicePitch + pitch * (lockHeading ? 2f : 1f), ref nv, 0.005f, turnSpeed * Time.deltaTime);
			novicePitch = Mathf.Clamp(novicePitch, -1f, 1f);
			if (lockHeading)
			{
				novicePitch = Mathf.MoveTowards(novicePitch, -1f, 0.5f * Time.deltaTime);
			}
			// Roll turns a flat heading angle. With rollSpeed 220, full roll and lockFactor 1, lR
			// settles at -1, so xzDelta is -110 times deltaTime and the heading turns about 110
			// degrees per second.
			xzDelta = lR * rollSpeed * 0.5f * lockFactor * Time.deltaTime;
			xzHeadingAng -= xzDelta;
			xzHeading = Quaternion.AngleAxis(xzHeadingAng, Vector3.up) * Vector3.forward;
			noviceHeading = xzHeading;
			// Blends from looking along the flat heading toward looking straight up or down by the
			// size of novicePitch times lockFactor. Above water a pitch of 0.5 already reaches the
			// full vertical pose, because Lerp clamps its factor at 1.
			noviceHeadingQ = Quaternion.Lerp(Quaternion.LookRotation(xzHeading), Quaternion.LookRotation(Vector3.up * Mathf.Sign(novicePitch), xzHeading * (0f - Mathf.Sign(novicePitch))), Mathf.Abs(novicePitch) * lockFactor);
			// The ship eases toward that pose at rate 3 rather than snapping to it.
			me.rotation = Quaternion.Lerp(me.rotation, noviceHeadingQ, 3f * Time.deltaTime);
			if (display)
			{
				displayRoll = Mathf.Lerp(displayRoll, roll * -45f, 3f * Time.deltaTime);
				display.localEulerAngles = new Vector3(0f, 0f, displayRoll);
			}
			return;
		}
		// In expert mode yaw turns about the local up axis, and it is 10 percent faster while
		// tracking a target.
		me.Rotate(0f, lY * turnSpeed * lockFactor * ((!trackingThisFrame) ? 1f : 1.1f) * Time.deltaTime, 0f, Space.Self);
		// Pitch turns about the local right axis using the negated smoothed pitch, 5 percent
		// faster above water. While tracking, the multiplier is -1.1, which reverses the pitch
		// direction.
		me.Rotate((0f - lX) * turnSpeed * ((!lockHeading) ? 1f : 1.05f) * lockFactor * ((!trackingThisFrame) ? 1f : (-1.1f)) * Time.deltaTime, 0f, 0f, Space.Self);
		// Copying the expert yaw into the novice heading state means a switch to novice mode
		// starts from the current yaw.
		xzHeadingAng = me.eulerAngles.y;
		xzHeading = Quaternion.AngleAxis(me.eulerAngles.y, Vector3.up) * Vector3.forward;
		noviceHeading = Quaternion.AngleAxis(me.eulerAngles.y, Vector3.up) * Vector3.forward;
		if (display)
		{
			displayRoll = Mathf.Lerp(displayRoll, 0f, 3f * Time.deltaTime);
			display.localEulerAngles = new Vector3(0f, 0f, displayRoll);
		}
		// Roll pivots around rollOffsetPoint rather than the ship origin, at half speed while
		// tracking. rollOffsetPoint must be assigned.
		me.RotateAround(rollOffsetPoint.position, rollOffsetPoint.forward, lR * rollSpeed * ((!trackingThisFrame) ? 1f : 0.5f) * Time.deltaTime);
	}

	private void throttledFlight()
	{
		// Thrust is added only underwater. Above water the ship keeps its displacement and falls
		// under gravity in move.
		if (active && !lockHeading)
		{
			heading = me.forward;
			// Thrust scales with throttle and halves while tracking. After Stall it ramps from
			// zero back to full over 5 seconds, at 0.2 per second.
			vel += heading * getThrottle() * ((!trackingThisFrame) ? 1f : 0.5f) * Mathf.Clamp01((Time.time - stallTime) * 0.2f) * Time.deltaTime;
			lastThrottleSign = Mathf.Sign(throttleIn);
		}
	}

	private void moveRelativeToTarget()
	{
		dWX = Consts.Spring(dWX, roll, 10f * Time.deltaTime);
		dWY = Consts.Spring(dWY, throttleIn, 10f * Time.deltaTime);
		// Any nonzero input is normalized, so strafing moves at base speed per second whatever the
		// stick magnitude.
		Vector3 strafe = (me.right * dWX + me.up * dWY).normalized * baseSpeed * Time.deltaTime;
		vel += strafe;
	}

	private void trackTarget()
	{
		if (target != null)
		{
			Vector3 position = me.position;
			Vector3 aimOffset = Vector3.zero;
			// The turn rate is the angle to the target capped at pivotSpeed. With pivotSpeed 5 at
			// 60 frames per second, Slerp covers about 8 percent of the remaining turn each frame.
			float turnRate = Mathf.Clamp(Mathf.Abs(Vector3.Angle(me.forward, target.position + aimOffset - position)), 0f, pivotSpeed);
			// The look direction is measured from rollOffsetPoint, while the rate above uses the
			// ship's own position.
			Vector3 toTarget = target.position + aimOffset - rollOffsetPoint.position;
			Quaternion to = Quaternion.LookRotation(toTarget, Vector3.up);
			me.rotation = Quaternion.Slerp(me.rotation, to, turnRate * Time.deltaTime);
			Debug.DrawRay(me.position, toTarget);
		}
	}

	private void move()
	{
		if (me == null)
		{
			return;
		}
		RaycastHit hitInfo;
		bool hitSurface = false;
		// A ray from the last position along this frame's displacement checks the masked surfaces.
		// On a hit, the part of vel along the normal is removed, so the ship slides along the
		// surface.
		if (Physics.Raycast(lastPos, vel.normalized, out hitInfo, vel.magnitude, 2097664))
		{
			vel -= Vector3.Project(vel, hitInfo.normal);
			ScrapingOffset = hitInfo.normal;
			scrapePoint = hitInfo.point;
			hitSurface = true;
		}
		if (Physics.Raycast(lastPos, outsideInertia.normalized, out hitInfo, outsideInertia.magnitude, 2097664))
		{
			outsideInertia -= Vector3.Project(outsideInertia, hitInfo.normal);
			ScrapingOffset = hitInfo.normal;
			hitSurface = true;
		}
		if (lockHeading)
		{
			vel += Vector3.down * gravSpeed * Time.deltaTime;
		}
		// The clamp comes after gravity, so falling is limited by throttle too. With baseSpeed
		// 1000 and throttle 0.45, the cap is 495 units per second.
		vel = Vector3.ClampMagnitude(vel, baseSpeed * 1.1f * throttle * Time.deltaTime);
		me.Translate(vel + outsideInertia * Time.deltaTime, Space.World);
		// A final ray over the actual travel catches contact the earlier checks missed. On a hit
		// the ship is placed one unit off the surface along its normal.
		if (Physics.Raycast(lastPos, (me.position - lastPos).normalized, out hitInfo, (me.position - lastPos).magnitude, 2097664))
		{
			me.position = hitInfo.point + hitInfo.normal;
			ScrapingOffset = hitInfo.normal;
			scrapePoint = hitInfo.point;
			hitSurface = true;
		}
		scraping = hitSurface;
		// The next frame's rays start from lastPos, so it must be updated after movement. Start
		// seeds it.
		lastPos = me.position;
		// Underwater, vel decays toward zero at rate 1. Above water only its vertical part eases
		// toward -gravSpeed, at rate 0.025.
		vel = Vector3.Lerp(vel, lockHeading ? new Vector3(vel.x, 0f - gravSpeed, vel.z) : Vector3.zero, ((!lockHeading) ? 1f : 0.025f) * Time.deltaTime);
		outsideInertia = Vector3.Lerp(outsideInertia, Vector3.zero, Time.deltaTime);
	}

	public void AddInertia(Vector3 v)
	{
		// The length is capped at baseSpeed, so repeated pushes cannot exceed it.
		outsideInertia = Vector3.ClampMagnitude(outsideInertia + v, baseSpeed);
	}

	public void Fly(bool trackTarget = false)
	{
		trackingThisFrame = trackTarget;
		// Without a Submersible on this object, Fly neither thrusts nor moves the ship.
		if (sub != null)
		{
			lockHeading = !sub.Submersed;
			throttledFlight();
			move();
		}
	}

	public void Steer(bool trackTarget = false)
	{
		trackingThisFrame = trackTarget;
		// Inertia integrates input before aiming and decays afterward, so a brief stick tap keeps
		// turning the ship for a moment. Pitch and roll decay at rate 2 and yaw at rate 5.
		pitchInertia += pitch * Time.deltaTime;
		yawInertia += yaw * Time.deltaTime;
		if (trackTarget)
		{
			this.trackTarget();
		}
		flightAim();
		pitchInertia = Mathf.Lerp(pitchInertia, 0f, Time.deltaTime * 2f);
		yawInertia = Mathf.Lerp(yawInertia, 0f, Time.deltaTime * 5f);
		rollInertia = Mathf.Lerp(rollInertia, 0f, Time.deltaTime * 2f);
		ScrapingOffset = Vector3.Lerp(ScrapingOffset, Vector3.zero, Time.deltaTime);
	}

	private void Start()
	{
		// This replaces any inspector value for me. flightAim returns early while me is unset.
		me = transform;
		lastPos = me.position;
		sub = GetComponent<Submersible>();
		xzHeadingAng = me.eulerAngles.y;
		noviceHeading = Quaternion.AngleAxis(me.eulerAngles.y, Vector3.up) * Vector3.forward;
		// The novice heading starts from the ship's current yaw.
		noviceHeadingQ = Quaternion.AngleAxis(me.eulerAngles.y, Vector3.up);
	}
}
