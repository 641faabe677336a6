/*
 * Drives a ship's model and engine sounds from its flight state. SetDisplay activates only the
 * chosen model, SetSounds assigns the engine events from ShipStats, and SetShip hooks the ship's
 * Breached event to swap thrusters. Each frame Update runs the engine emitter only while the ship
 * is submersed, eases its pitch with throttle, and feeds throttle and control inputs to the model.
 */
using FMODUnity;
using UnityEngine;

public class DisplayRoot : MonoBehaviour
{
    public EnemyBase ship;
    public SixDOFFlyer flyer;
    public AudioSource aSEngine;
    public AudioSource asBoost;

    [SerializeField]
    private bool is3D = true;
#pragma warning disable 0649
    public ShipDisplay[] shipOptions;

    private ShipDisplay display;

    [EventRef]
    private string eEngine;
    [EventRef]
    private string eBoost;

    [SerializeField]
    private StudioEventEmitter fEngine;
    [SerializeField]
    private StudioEventEmitter fBoost;

    private float pitch;
    private float yaw;
    private float roll;
    private float timeSpawned;
    private float enginePitch;

    public void SetShip(EnemyBase newShip)
    {
        ship = newShip;

        if (ship)
        {
            ship.Breached += swapThrusters;
        }
    }

    public void SetDisplay(int shipIndex)
    {
        // Restarts the clock that Update uses for its last-level engine delay.
        timeSpawned = Time.time;
        display = null;

        for (int i=0;i<shipOptions.Length;i++)
        {
            if (shipOptions[i])
            {
                shipOptions[i].Activate(i == shipIndex);
            }

            // display ends up null when shipIndex is out of range or that slot is empty, and
            // Update then skips the model.
            if (i== shipIndex)
            {
                display = shipOptions[i];
            }
        }
    }

    public void SetSounds(ShipStats stats)
    {
        if (!stats)
        {
            return;
        }

        // The chained assignment stores the chosen event path in both the field and the emitter.
        fEngine.Event = eEngine = is3D ? stats.eEngine : stats.e2DEngine;
        fBoost.Event = eBoost = stats.eEngineBoost;
    }

    public void PlayBoost()
    {
        if (fBoost)
        {
            fBoost.Play();
        }

        if (display)
        {
            display.PlayBoost();
        }
    }

    private void swapThrusters(bool submerged)
    {
        if (display)
        {
            // Thrusters are told the opposite of submerged.
            display.SwapThrusters(!submerged);
        }
    }

    private void Update()
    {
        if (fEngine)
        {
            // On the last level the engine stays silent until 33.5 s after SetDisplay. Elsewhere
            // there is no delay.
            if (!GameMaster.Instance.LastLevel || (GameMaster.Instance.LastLevel && (Time.time - timeSpawned) > 33.5f))
            {
                if (ship.Submersed) //only when not at surface
                {
                    // Pitch updates start on the frame after Play. For example, a throttle of 0.5
                    // gives a target of (0.375 + 0.25) * 50 = 31.25, and at 60 fps each frame
                    // moves about 3% of the way there.
                    if (!fEngine.IsPlaying())
                    {
                        fEngine.Play();
                    }
                    else
                    {
                        // The target pitch maps throttle 0..1 to 12.5..50; enginePitch eases
                        // toward it from frame to frame.
                        fEngine.EventInstance.setPitch(enginePitch = Mathf.Lerp(enginePitch, (flyer.Throttle * 0.75f + 0.25f) * 50, 2 * Time.deltaTime));
                    }
                }

                //stop when out of water
                if (!ship.Submersed && fEngine.IsPlaying())
                {
                    // Cutting the stored pitch to a tenth makes the next start ramp up from low
                    // pitch.
                    enginePitch *= 0.1f;
                    fEngine.Stop();
                }
            }
        }

        if (display)
        {
            // The model follows the flyer even while the engine sound is stopped.
            display.Throttle(flyer.Throttle);
            display.UpdateControlSurfaces(flyer.Pitch, flyer.Yaw, flyer.Roll);
        }
    }

}
