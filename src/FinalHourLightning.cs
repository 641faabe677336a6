/*
 * Flashes a lightning mesh at a ground position for a short time. Request shows it and starts a
 * timer, and UpdateMe, which some caller must run each frame, hides it once the time runs out.
 * While it is visible, UpdateMe keeps switching between the meshes in the array.
 */
using UnityEngine;

public class FinalHourLightning : MonoBehaviour
{
    [SerializeField] private MeshFilter mf;
    [SerializeField] private MeshRenderer mr;
    [SerializeField] private Mesh[] meshes;
    [SerializeField] private AudioSource audio;

    private int curr;
    private float timeEnabled;
    /// <summary>
    /// Seconds the flash stays visible. Request(Vector3) reuses whatever value was set last.
    /// </summary>
    private float dur = 0.3f;
    /// <summary>
    /// Frame divisor that decides when the mesh changes. It is reset to 2, 3 or 4 by the integer
    /// Random.Range.
    /// </summary>
    private float increment = 3;

    public void Request()
    {
        // Y is pinned to 0, so the flash always sits on the ground plane.
        transform.position = new Vector3(Random.Range(-5000f, 5000f), 0, Random.Range(-8000f, 8000f));
        mr.enabled = true;
        timeEnabled = Time.time;
        // Only this overload picks a new random duration.
        dur = Random.Range(0.3f, 1.2f); 
    }

    public void Request(Vector3 pos)
    {
        transform.position = new Vector3(pos.x, 0, pos.z);
        mr.enabled = true;
        timeEnabled = Time.time;
    }

    private void inc()
    {
        // Wraps back to mesh 0 after the last one.
        curr = (curr + 1) % meshes.Length;
        mf.mesh = meshes[curr];
    }

    public void UpdateMe()
    {
        if (!mr.enabled)
        {
            return;
        }

        if (Time.time - timeEnabled > dur)
        {
            mr.enabled = false;
        }

        // The mesh changes on frames whose count divides evenly by increment.
        if (Time.frameCount % increment == 0)
        {
            increment = Random.Range(2, 5);
            inc();
        }
    }
}
