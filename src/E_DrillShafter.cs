/*
 * Marks its Destructible as a real target or a decoy, renames it to match, and shows only the
 * matching auger or decoy model.
 */
using UnityEngine;

public class E_DrillShafter : MonoBehaviour
{
    public Destructible target;

    public GameObject decoyVis;
    public GameObject augerVis;

    public void SetAsTarget(bool b)
    {
        target.SetTarget(b);
        target.name = b ? "auger" :"decoy";
        decoyVis.SetActive(!b);
        augerVis.SetActive(b);
    }
}
