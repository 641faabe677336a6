/*
 * Animates mat's _LightTex by stepping through caustics once accumulated time passes 1/24 s.
 */
using UnityEngine;

public class WaterCaustics : MonoBehaviour
{
    public Material mat;
    public Texture2D[] caustics;

    int curr = 0;

    float time;

    public void Refresh()
    {
        curr++;
        // An empty caustics array makes this modulo throw.
        curr %= caustics.Length;

        mat.SetTexture("_LightTex", caustics[curr]);
    }

    private void Update()
    {
        time += Time.deltaTime;
        if (time > 0.041666668f)
        {
            // Zeroing rather than subtracting drops the overshoot, so steps come at most 24 times
            // per second.
            time = 0;
            Refresh();
        }
    }
}
