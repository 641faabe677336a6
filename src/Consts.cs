using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared helpers and the game's fixed tables: damage by projectile tag and weapon names by id.
/// </summary>
public static class Consts
{
    /// <summary>
    /// Damage a trigger or particle deals by its tag. Bullets are untagged; tagged objects that
    /// are not projectiles (waypoints, stealth zones, targets) deal none.
    /// </summary>
    public static int GET_DMG(string tag)
    {
        switch (tag)
        {
            case "Untagged": return 1;
            case "JusticeRay": return 5;
            case "lasersword": return 100;
            default: return 0;
        }
    }

    /// <summary>
    /// Weapon ids index a ship's shooters: 0 cannon, 1 missiles, 2 laser, 3 beam.
    /// </summary>
    static readonly string[] WPN_NAMES = { "CANNON", "MISSILES", "LASER", "BEAM" };

    public static string GET_WPN_NAME(int weaponID)
    {
        return (weaponID >= 0 && weaponID < WPN_NAMES.Length) ? WPN_NAMES[weaponID] : "---";
    }

    /// <summary>
    /// Maps value from [from1, to1] onto [from2, to2], without clamping.
    /// </summary>
    public static float Remap(float value, float from1, float to1, float from2, float to2)
    {
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }

    /// <summary>
    /// Eases current toward target by the fraction t (clamped to 0..1).
    /// </summary>
    public static float Spring(float current, float target, float t)
    {
        return Mathf.Lerp(current, target, t);
    }

    public static Vector3 Spring(Vector3 current, Vector3 target, float t)
    {
        return Vector3.Lerp(current, target, t);
    }

    public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
        return Quaternion.Euler(angles) * (point - pivot) + pivot;
    }

    /// <summary>
    /// Active objects on the layer, or null when there are none.
    /// </summary>
    public static GameObject[] FindGameObjectsWithLayer(int layer)
    {
        List<GameObject> found = new List<GameObject>();
        foreach (Transform t in Object.FindObjectsOfType<Transform>())
        {
            if (t.gameObject.layer == layer)
                found.Add(t.gameObject);
        }
        return found.Count > 0 ? found.ToArray() : null;
    }

    /// <summary>
    /// Seconds as minutes:seconds.hundredths, e.g. 83.456 gives "01:23.45".
    /// </summary>
    public static string FormatToRaceTime(float seconds)
    {
        int hundredths = (int)(seconds * 100f);
        return string.Format("{0:00}:{1:00}.{2:00}", hundredths / 6000, hundredths / 100 % 60, hundredths % 100);
    }
}
