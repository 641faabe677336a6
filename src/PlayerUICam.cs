/*
 * Ties a player's ship to its UI, lock-on indicator and camera, and splits the screen in co-op.
 * After each hit the ship takes, it briefly enables an analog glitch effect.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Kino;

public class PlayerUICam : MonoBehaviour
{

    public IndicatorVisualizer indic;

    public PlayerUIController ui;


    public Camera cam;
    public PostProcessLayer ppl;
    public AnalogGlitch ag;

    float timeLastHit = Mathf.NegativeInfinity;
    public void SetPlayer(PlayerFlyer p, bool isCoop = false) {
        ui.SetPlayer(p);
        indic.SetPlayer(p);
        p.Visualizer = indic;
        indic.cam = p.Cam;
        p.Me.onHit += Me_onHit;


        if (isCoop) {
            // In co-op, player 0 gets the left half of the screen and other ids the right half,
            // for both the ship camera and this UI camera.
            indic.cam.rect = cam.rect = (p.PlayerID == 0) ? new Rect(new Vector2(0, 0), new Vector2(0.5f, 1)) : new Rect(new Vector2(0.5f, 0), new Vector2(0.5f, 1));
        }

    }

    private void Me_onHit(int layer) {
        timeLastHit = Time.time;
    }

    public void AddWingman(PilotFlyer p, int i = 0, int placement = -1) {
        ui.AddWingman(p, i, placement);
    }


    private void Update() {
        // The glitch stays on for 0.2 s after a hit. Jitter maps 1 minus the elapsed time onto
        // 0..0.2, so it starts at 0.2 and falls to about 0.16 before switching off.
        ag.enabled = (Time.time - timeLastHit < 0.2f);
        if (ag.enabled) {
            ag.scanLineJitter = Consts.Remap((1 - Mathf.Clamp01(Time.time - timeLastHit)), 0, 1, 0, 0.2f);
        }
    }
}
