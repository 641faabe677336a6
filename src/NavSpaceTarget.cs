/*
 * Tracks which NavSpace cell its object occupies, found at Start by a sphere query and updated on
 * entering NavMesh-layer triggers, and in the editor draws a large green sphere at it.
 */
using UnityEngine;

//enemies will plot a path to their target
public class NavSpaceTarget : MonoBehaviour
{
    public NavSpace space;

    [SerializeField]
    bool refreshOnStart = true;

    /// <summary>
    /// Same query as NavSpaceAgent.RefreshSpace: layer 29, 5-unit radius, first collider wins.
    /// </summary>
    public virtual void Refresh()
    {
        Collider[] overlaps = Physics.OverlapSphere(transform.position, 5.0f, 1 << 29);

        if(overlaps == null)
        {
            space = null;
            return;
        }

        if(overlaps.Length == 0)
        {
            space = null;
            return;
        }

        space = overlaps[0].GetComponent<NavSpace>();
    }

    /// <summary>
    /// Overrides should call the base method to keep the refresh on start.
    /// </summary>
    protected virtual void Start()
    {
        if(refreshOnStart)
        {
            Refresh();

        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("NavMesh"))
        {
            // Unlike NavSpaceAgent, closed cells are accepted here, and a collider without a
            // NavSpace sets space to null.
            space =  other.GetComponent<NavSpace>();
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(transform.position, 500);
    }
}
