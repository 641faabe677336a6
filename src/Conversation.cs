using Fleece;
using UnityEngine;

/// <summary>
/// A timed radio conversation: it starts TimeTilActivate seconds after objective
/// ObjectiveToCountFrom is set, spoken by Wingman (-1 for none).
/// </summary>
[System.Serializable]
public class Conversation
{
    [SerializeField]
    Jumper convo;

    [SerializeField]
    float timeTilActivate;

    [SerializeField]
    int objectiveToCountFrom;

    [SerializeField]
    int wingman = -1;

    public bool isPlot;

    public Jumper Convo { get { return convo; } }
    public float TimeTilActivate { get { return timeTilActivate; } }
    public int ObjectiveToCountFrom { get { return objectiveToCountFrom; } }
    public int Wingman { get { return wingman; } }
}
