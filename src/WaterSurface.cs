/*
 * Animates mat by stepping through caustics every 1/24 s, setting the same frame on both _Wave1
 * and _Wave2.
 */
using UnityEngine;

public class WaterSurface : MonoBehaviour
{
    public Material mat;
    public Texture2D[] caustics;

    int curr = 0;

    float time;

    public void Refresh()
    {
        curr++;
        curr %= caustics.Length;

        mat.SetTexture("_Wave1", caustics[curr]);
        mat.SetTexture("_Wave2", caustics[curr]);
    }

    private void Update()
    {
        time += Time.deltaTime;
        if (time > 0.041666668f)
        {
            time = 0;
            Refresh();
        }
    }
}
