using UnityEngine;

[System.Serializable]
public class CutsceneShot
{
    public Transform angle;
    public Transform focus; // if null, than the camera should use the angle rotation
    public float cue;
    public Vector3 localMotion; // how the angle moves during the cutscene. -z is straight back, -x is left, y is up
}

public class FinalHourCutscene : MonoBehaviour
{
    [SerializeField] private Transform cam;
    private float time;
    public CutsceneShot[] shots;
    private int camindex;
    [SerializeField] private LayerMask camCheckMask; // keeps the camera from going into the ground

    private float timeCutsceneStarted;
    public float endTime = 33f;

    public float CutsceneTime => time;
    public int Index => camindex;

    public delegate void IndexSetter(int i);
    public event IndexSetter SetToShot;
    public delegate void Ender();
    public event Ender Ended;

    private void showCam(int i)
    {
        // Reaching an index equal to the shot count turns the camera off and raises Ended in place
        // of showing a shot.
        if (camindex == shots.Length)
        {
            cam.gameObject.SetActive(false);
            if (Ended != null) Ended();
            return;
        }

        cam.position = shots[i].angle.position;

        if (shots[i].focus)
        {
            // A shot with a focus looks from its angle toward that focus; without one, the camera
            // copies the angle's rotation.
            cam.rotation = Quaternion.LookRotation(shots[i].focus.position - shots[i].angle.position);
        }
        else
        {
            cam.rotation = shots[i].angle.rotation;
        }
    }

    /// <summary>
    /// Listeners are told about the new index before the camera moves to it.
    /// </summary>
    private void showNextCam()
    {
        camindex = camindex + 1; // 0 initialized, so show camindex = 1

        if (SetToShot != null)
        {
            SetToShot(camindex);
        }
        showCam(camindex);
    }
    private void Start()
    {
        // activate when start. The camposition won't start from the start transform
        timeCutsceneStarted = Time.time;
        showCam(0);
    }

    private void Update()
    {
        time = Time.time - timeCutsceneStarted;

        // Only world z and y motion are applied; localMotion.x is ignored.
        cam.Translate(Vector3.forward * shots[camindex].localMotion.z * Time.deltaTime, Space.World);
        cam.Translate(Vector3.up * shots[camindex].localMotion.y * Time.deltaTime, Space.World);
        if (shots[camindex].focus) cam.LookAt(shots[camindex].focus);

        // A ray cast from 50 above down 100 pushes the camera 50 units off any ground it finds
        // within 50 units below it.
        if (Physics.Raycast(cam.position + (Vector3.up * 50f), Vector3.down, out RaycastHit hit, 100f, camCheckMask))
        {
            cam.transform.position = hit.point + (hit.normal * 50f);
        }

        // The next shot starts when the elapsed time passes that shot's cue, so cues must
        // increase. After the last shot the object turns off at endTime.
        if (camindex < shots.Length - 1f && (Time.time - timeCutsceneStarted) > shots[camindex + 1].cue)
        {
            showNextCam();
        }
        else if((Time.time - timeCutsceneStarted) > endTime)
        {
            camindex = shots.Length; // past the last shot, so showCam turns the camera off and raises Ended
            showCam(camindex);
            gameObject.SetActive(false);
        }
    }
}
