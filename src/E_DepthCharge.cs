/*
 * Runs one depth-charge drop at a time. Drop stores the position and starts a coroutine that shows
 * the sonar telegraph there, aims and fires the shooter, and keeps dropping set for telegraphWait
 * seconds. Drop returns false meanwhile, which tells ESurfaceBomber the drop was not accepted.
 */
using System.Collections;
using UnityEngine;

public class E_DepthCharge : MonoBehaviour
{
    public float telegraphWait = 5;
    public GameObject sonarTelegraph;

    private float t;

    private Vector3 currentPos;

    [SerializeField]
    private Shooter shooter;

    private bool dropping;

    private void Start()
    {
        sonarTelegraph.SetActive(false);
        // Unparented, so the telegraph and shooter no longer move with the bomber.
        transform.parent = null;
    }

    public void SetPos(Vector3 p)
    {
        currentPos = p;
    }

    public bool Drop(Vector3 pos)
    {
        if (!dropping)
        {
            currentPos = pos;
            StartCoroutine(drop());
            return true;
        }
        return false;
    }
    
    private IEnumerator drop()
    {
        dropping = true;
        t = Time.time;
        // currentPos is read only here, so a later SetPos does not move a drop already in
        // progress.
        sonarTelegraph.transform.position = currentPos;
        sonarTelegraph.SetActive(true);
        if (shooter)
        {
            shooter.transform.LookAt(currentPos);
            shooter.Shoot();
        }
        while (Time.time - t < telegraphWait)
        {
            yield return null;
        }
        
        sonarTelegraph.SetActive(false);
        dropping = false;
        yield return true;
    }
}
