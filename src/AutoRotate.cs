using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    public Vector3 rotAngle;
    public Space space;
    public bool timeIndependent;
	
	// Update is called once per frame
	void Update ()
    {
        // Dividing by timeScale cancels slow motion; a timeScale of 0 makes this divide by zero.
        transform.Rotate(rotAngle*Time.deltaTime / ((timeIndependent) ? Time.timeScale : 1), space);
	}
}
