/*
 * Serializable holder for an array of meshes used as frames.
 */
using UnityEngine;

[System.Serializable]
public class MMHeader {
    public Mesh[] frames;
}
