/*
 * A data asset, created from the GameData menu, that holds one ship model's tuning and
 * presentation. It covers loadouts, flight numbers that SixDOFFlyer.ApplyStats copies into the
 * flyer, depth and scrape penalty timings, model text and five stat ratings. Each private
 * serialized field is exposed through a read-only property. The engine clip and the three FMOD
 * event paths are public fields.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "ShipStats", menuName = "GameData/ShipStats", order = 2)]
public class ShipStats : ScriptableObject
{
	public AudioClip engineHum;

	[SerializeField]
	private Loadout[] loadouts;

	/// <summary>
	/// Range attributes only bound the inspector sliders. Field defaults and values set in code are
	/// not clamped by them.
	/// </summary>
	[Range(0.5f, 2f)]
	[SerializeField]
	private float damageModifier = 1f;

	[Range(600f, 1500f)]
	[SerializeField]
	private float speed = 475f;

	/// <summary>
	/// ApplyStats divides this by the difficulty modifier. SixDOFFlyer then uses it as the
	/// per-second lerp rate toward the target throttle.
	/// </summary>
	[Range(0.5f, 1.1f)]
	[SerializeField]
	private float accel = 0.9f;

	/// <summary>
	/// ApplyStats multiplies roll and yaw by the difficulty modifier. SixDOFFlyer uses yaw as its
	/// turn speed for both pitch and yaw, and roll as its roll speed, in degrees per second.
	/// </summary>
	[Range(100f, 750f)]
	[SerializeField]
	private float roll = 220f;

	[Range(125f, 750f)]
	[SerializeField]
	private float yaw = 300f;

	/// <summary>
	/// This is exposed as AirRoll, and ApplyStats does not copy it.
	/// </summary>
	[Range(0.5f, 3f)]
	[SerializeField]
	private float airManeuvering = 1.1f;

	/// <summary>
	/// ApplyStats copies this into SixDOFFlyer.maxDepth.
	/// </summary>
	[Range(1000f, 5000f)]
	[SerializeField]
	private float maxDepth = 3000f;

	[Range(0f, 1.25f)]
	[SerializeField]
	private float timeBetweenScrapePenalty = 0.3f;

	/// <summary>
	/// This is exposed as DepthTime.
	/// </summary>
	[Range(0f, 1.25f)]
	[SerializeField]
	private float timeBeforeEachDepthPenalty = 0.3f;

	[SerializeField]
	private string modelName;

	[SerializeField]
	private string modelNick;

	[SerializeField]
	private string modelType;

	[SerializeField]
	private string modelDesc;

	/// <summary>
	/// The five stat integers are only stored and exposed here, and nothing in this class combines
	/// them.
	/// </summary>
	[SerializeField]
	private int statArmor = 5;

	[SerializeField]
	private int statManeuver = 5;

	[SerializeField]
	private int statStealth = 5;

	[SerializeField]
	private int statIntegrity = 5;

	[SerializeField]
	private int statSpeed = 5;

	[FMODUnity.EventRef]
	public string eEngine;

	[FMODUnity.EventRef]
	public string eEngineBoost;

	[FMODUnity.EventRef]
	public string e2DEngine;

	[SerializeField]
	private int display;

	[SerializeField]
	private bool locked = true;

	public Loadout[] Loadouts => loadouts;

	public bool Locked => locked;

	public string ModelName => modelName;

	public string ModelType => modelType;

	public string ModelDesc => modelDesc;

	public string ModelNick => modelNick;

	public int Display => display;

	public float Speed => speed;

	public float Accel => accel;

	public float Roll => roll;

	public float Yaw => yaw;

	public float AirRoll => airManeuvering;

	public float DamageModifier => damageModifier;

	public float DepthTime => timeBeforeEachDepthPenalty;

	public float MaxDepth => maxDepth;

	public float TimeBetweenScrapePenalty => timeBetweenScrapePenalty;

	public int StatArmor => statArmor;

	public int StatManeuver => statManeuver;

	public int StatStealth => statStealth;

	public int StatIntegrity => statIntegrity;

	public int StatSpeed => statSpeed;
}
