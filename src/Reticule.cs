/*
 * Inspector-configured reticule that switches its renderer, spin speed and colour as a lock is
 * gained or lost and as the target enters or leaves range.
 */
using UnityEngine;

[System.Serializable]
public class Reticule {
    public MeshRenderer mr;
    public AutoRotate ar;
    public Vector3 lockSpeed;
    public Vector3 unlockSpeed;

    public bool activeWhileUnlocked = false;
    public bool activeWhileOutOfRange = false;
    public void Locked(bool b) {
        // Locking spins at twice unlockSpeed; lockSpeed is used only by EnteredRange.
        ar.rotAngle = (b ? 2 : 1) * unlockSpeed;
        mr.enabled = b || activeWhileUnlocked;
    }

    public void EnteredRange(bool inRange) {
        ar.rotAngle = inRange ? lockSpeed : unlockSpeed;
        if (inRange) {
            // Entering range resets the spin to 180 degrees about x; the reticule is red in range
            // and white outside it.
            ar.transform.localEulerAngles = new Vector3(180, 0, 0);
        }
        mr.enabled = inRange || activeWhileOutOfRange;
        SetColor(inRange ? new Color(1, 0, 0, 1) : Color.white);
    }

    public void SetColor(Color c) {
        mr.material.color = c;
    }


}
