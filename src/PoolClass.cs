/*
 * Serializable pairing of a pooled type with its prefab and a minimum count; type and prefab are
 * read-only after construction, and the two-argument constructor sets minCount to 5.
 */
using UnityEngine;
[System.Serializable]
public struct PoolClass
{
    [SerializeField] private PooledType type;
    [SerializeField] private GameObject prefab;

    public PooledType Type
    {
        get { return type; }
    }

    public GameObject Prefab
    {
        get { return prefab; }
    }

    public int minCount;
    public PoolClass(PooledType type, GameObject prefab)
    {
        this.type = type;
        this.prefab = prefab;
        this.minCount = 5;
    }
    public PoolClass(PooledType type, GameObject prefab,int count)
    {
        this.type = type;
        this.prefab = prefab;
        this.minCount = count;
    }
}
