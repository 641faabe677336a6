using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    public Vector3 rotAngle;
    public Space space;
    public bool timeIndependent;
	
	// Update is called once per frame
	void Update ()
    {
        // Time-independent rotation runs on unscaled time, so slow motion and a timeScale of 0 don't
        // slow or stop it.
        transform.Rotate(rotAngle*((timeIndependent) ? Time.unscaledDeltaTime : Time.deltaTime), space);
	}
}
