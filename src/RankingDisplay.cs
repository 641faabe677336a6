/*
 * Holds two inspector-set meshes, split and whole, exposed read-only.
 */
using UnityEngine;

[System.Serializable]
public class RankingDisplay {
    [SerializeField]
    private Mesh split;
    [SerializeField]
    private Mesh whole;

    public Mesh Split {
        get {
            return split;
        }
    }

    public Mesh Whole {
        get {
            return whole;
        }
    }

}
