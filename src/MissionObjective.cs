/*
 * Serializable data for one objective and its ranking thresholds, edited inside Mission assets.
 * MissionController reads the type, the target score and the stealth, distance and weapon-silence
 * flags to decide when the objective advances or fails, and switchSong with songToSwitchTo when it
 * is assigned.
 */
using UnityEngine;

[System.Serializable]
public class RankingCriteria
{
    public bool requireStealth;
    public int targetPoints = 100;
    public float minTimeLeft = 30;
}

[System.Serializable]
public class MissionObjective
{
    public bool switchSong;
    public MissionSong songToSwitchTo;

    [SerializeField]
    ObjectiveTypes type;

    [SerializeField]
    string instruction;

    [SerializeField]
    bool optionalStealth;

    [SerializeField]
    bool requireStealth;

    [SerializeField]
    bool maintainMinDistToTarget;

    [SerializeField]
    bool requireWeaponSilence;

    [SerializeField]
    RankingCriteria[] rankCriteria;

    [SerializeField]
    float timeLimit = 300;

    /// <summary>
    /// Defaults to 1000; a timed-out scorePoints objective needs at least this score to advance.
    /// </summary>
    [SerializeField]
    int targetScore = 1000;

    public ObjectiveTypes Type { get { return type; } }
    public string Instruction { get { return instruction; } }
    public int TargetScore { get { return targetScore; } }
    public float TimeLimit { get { return timeLimit; } }
    public bool OptionalStealth { get { return optionalStealth; } }
    public bool RequireStealth { get { return requireStealth; } }
    public bool MaintainMinDistToTarget { get { return maintainMinDistToTarget; } }
    public bool RequireWeaponSilence { get { return requireWeaponSilence; } }
    public RankingCriteria[] RankCriteria { get { return rankCriteria; } }
}
