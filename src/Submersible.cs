/*
 * Tracks whether this object is inside a trigger collider on layer 28, storing that collider and
 * the height of its top. Each entry and exit is announced through the instance event Breached, the
 * static BreachedSurface event with position and splash size, and an optional FMOD sound. Start
 * probes a 5-unit sphere so that an object starting inside the volume counts as submerged.
 */
using UnityEngine;

public class Submersible : MonoBehaviour
{
	public delegate void Breacher(bool toSurface);

	public delegate void ObjBreacher(Vector3 pos, SplashSize s, bool toSurface);

	public SplashSize splashSize;

	[SerializeField] private FMODUnity.StudioEventEmitter fAudioBreach;

	[SerializeField] [FMODUnity.EventRef]
	private string eToSurface;

	[SerializeField] [FMODUnity.EventRef]
	private string eToWater;

	protected float lastSurfaceBreak;

	private float waterSurfacePointY;

	private Collider waterVolume;

	/// <summary>
	/// Submersed is true while a volume is held, and SixDOFFlyer reads it on each Fly.
	/// </summary>
	public bool Submersed => waterVolume != null;

	public float WaterSurfacePoint => waterSurfacePointY;

	public Collider WaterVolume => waterVolume;

	public event Breacher Breached;

	public static event ObjBreacher BreachedSurface;

	private void Start()
	{
		Collider[] overlaps = Physics.OverlapSphere(transform.position, 5f, 1 << 28);
		if (overlaps != null)
		{
			if (overlaps.Length != 0)
			{
				// Only the first overlapping collider is treated as entered.
				OnTriggerEnter(overlaps[0]);
			}
			else
			{
				this.Breached?.Invoke(toSurface: false);
			}
		}
	}

	protected virtual void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == 28)
		{
			waterVolume = other;
			// The surface height is the top of the trigger's bounds. For example, a centre y of 0
			// with an extent of 50 gives 50.
			waterSurfacePointY = other.bounds.center.y + other.bounds.extents.y;
			this.Breached?.Invoke(toSurface: false);
			BreachedSurface?.Invoke(transform.position, splashSize, toSurface: false);
			lastSurfaceBreak = Time.time;
			if (fAudioBreach)
			{
				// The emitter's event is swapped before playing, so one emitter serves both
				// directions.
				fAudioBreach.Event = eToWater;
				fAudioBreach.Play(force: true);
			}
		}
	}

	protected virtual void OnTriggerExit(Collider other)
	{
		// Only the held volume counts, so leaving any other layer-28 trigger does not clear
		// submersion.
		if (!(waterVolume != null) || !(waterVolume == other))
		{
			return;
		}
		waterVolume = null;
		this.Breached?.Invoke(toSurface: true);
		BreachedSurface?.Invoke(transform.position, splashSize, toSurface: true);
		lastSurfaceBreak = Time.time;
		if (fAudioBreach)
		{
			fAudioBreach.Event = eToSurface;
			fAudioBreach.Play(force: true);
		}
	}
}
