/*
 * Sets off explosions in rings. Each step raises Explode once for every point in the current
 * element, using that element's size, and then moves on to the next element. The gap between steps
 * is the eased delay times explosionDelayFactor. Activate starts or stops the cycle, and the
 * gizmos show each ring in its own colour.
 */
using UnityEngine;

[System.Serializable]
public class ExplosionSequenceElement
{
    public ExplosionSize size;
    public Transform[] points;
}
public class ExplosionSequence : MonoBehaviour
{
    [SerializeField] private ExplosionSize explosionSize;
    public float explosionDelayFactor = 1f;
    public Vector2 startEndExplosionDelay = new Vector2(.5f, .5f);
    public ExplosionSequenceElement[] explosionPoints;
    #region Private
    private float delay;
    private float timeLastExplosion;
    private int pointsIndex;
    private bool active;
    private bool deactivateAfterFirstCycle;
    private float timeActivated;
    #endregion
    #region Events
    public delegate void Exploder(Vector3 p, ExplosionSize e);
    public static event Exploder Explode;
    #endregion
    /// <summary>
    /// Passing false only stops Update, and pointsIndex is kept. reset restarts from element 0. The
    /// one-cycle flag is assigned only when true, so a later call with false does not clear an
    /// earlier true.
    /// </summary>
    public void Activate(bool on, bool reset = false, bool deactivateAfterFirstCycle = false)
    {
        // when activated, determine delay
        active = on;

        if (on)
        {
            timeActivated = Time.time;
            // timeLastExplosion is not reset here. If the previous explosion is older than the
            // delay, the first step fires on the very next frame.
            delay = startEndExplosionDelay.x;

            if (reset) pointsIndex = 0;
            if (deactivateAfterFirstCycle) this.deactivateAfterFirstCycle = deactivateAfterFirstCycle;
        }
    }

    private void Update()
    {
        if (!active) return;

        // The delay eases from the start value to the end value over the first second after
        // activation.
        delay = Mathf.Lerp(startEndExplosionDelay.x, startEndExplosionDelay.y, Time.time - timeActivated);

        // With the default delays of 0.5 and a factor of 1, a step fires once more than 0.5 s have
        // passed since the last one. A factor of 2 doubles that gap to 1 s.
        if (Time.time - timeLastExplosion > delay * explosionDelayFactor)
        {
            timeLastExplosion = Time.time;

            // Every point in the current ring goes off together with that element's size. An empty
            // explosionPoints array fails here.
            for (int i = 0; i < explosionPoints[pointsIndex].points.Length; i++)
            {
                Debug.Log("Trying to explode");
                Explode?.Invoke(explosionPoints[pointsIndex].points[i].position, explosionPoints[pointsIndex].size);
            }
            // Wraps after the last element, so with 3 elements the order is 0, 1, 2, 0.
            pointsIndex = (pointsIndex + 1) % explosionPoints.Length;

            if (deactivateAfterFirstCycle)
            {
                // The index reaches 0 right after the last element fires, which ends a single
                // pass.
                if (pointsIndex == 0) Activate(false);
            }
        }
    }

    private void OnDrawGizmos()
    {
        if (explosionPoints == null) return;
        if (explosionPoints.Length == 0) return;
        Vector3 dir = Vector3.right;

        for (int i = 0; i < explosionPoints.Length; i++)
        {
            // Elements with no points are skipped and do not turn the colour direction.
            if (explosionPoints[i].points != null && explosionPoints[i].points.Length != 0)
            {
                // The rotation builds on the previous one. Each element turns dir by i/Length of a
                // full turn about z, and the resulting x, y and z become the gizmo colour.
                dir = Quaternion.AngleAxis((((float)i / explosionPoints.Length)) * 360, Vector3.forward) * dir;

                Gizmos.color = new Color(dir.x, dir.y, dir.z, .5f);

                for (int j = 0; j < explosionPoints[i].points.Length; j++)
                {
                    Gizmos.DrawSphere(explosionPoints[i].points[j].position, 200f);
                }
            }
        }
    }
}
