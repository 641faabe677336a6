using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps inactive copies of a prefab per PooledType and hands an inactive one out for reuse,
/// making another when every copy is in use.
/// </summary>
public class Pooler : MonoBehaviour
{
    private Dictionary<PooledType, PoolClass> types = new Dictionary<PooledType, PoolClass>();
    private Dictionary<PooledType, List<GameObject>> pools = new Dictionary<PooledType, List<GameObject>>();

    /// <summary>
    /// Registers a prefab. With fill set, its minCount copies are made now rather than on the
    /// first request.
    /// </summary>
    public void AddType(PoolClass c, bool fill)
    {
        types[c.Type] = c;
        if (!pools.ContainsKey(c.Type))
            pools[c.Type] = new List<GameObject>();
        if (fill)
            fillPool(c.Type);
    }

    /// <summary>
    /// An inactive copy, left inactive for the caller to place and enable; null for an unknown type.
    /// </summary>
    public GameObject Request(PooledType t)
    {
        if (!pools.ContainsKey(t))
            return null;
        fillPool(t);
        foreach (GameObject o in pools[t])
        {
            if (!o.activeSelf)
                return o;
        }
        return add(t);
    }

    void fillPool(PooledType t)
    {
        // Copies destroyed elsewhere leave the pool.
        pools[t].RemoveAll(o => o == null);
        while (pools[t].Count < types[t].minCount)
            add(t);
    }

    GameObject add(PooledType t)
    {
        GameObject o = Instantiate(types[t].Prefab);
        o.SetActive(false);
        pools[t].Add(o);
        return o;
    }
}
