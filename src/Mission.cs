/*
 * ScriptableObject asset describing one mission: music, ambience, skies, briefing references, the
 * texts shown on the intro card, chatter and an ordered objective list. It also carries the index
 * of the active objective, which MissionController resets at scene start and steps through with
 * AdvanceObjective.
 */
using Fleece;
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(fileName = "Mission", menuName = "GameData/Mission", order = 1)]
public class Mission : ScriptableObject
{
    [SerializeField]
    public MissionSong song;
    public Ambience ambience;

    public Material skySubmerged;
    public Material skyAbove;

    public int BriefingSongChoice;
    public int BriefingPassageID;
    public int PostActionBriefingID;

    [SerializeField]
    TextAsset briefing;

    [SerializeField]
    MissionChatter chatter;

    [SerializeField]
    string missionName, missionDescription, missionDate, missionLocation;

    [SerializeField]
    List<MissionObjective> objectives;

    public MissionChatter Chatter { get { return chatter; } }

    /// <summary>
    /// Clamped so the index left one past the end after the last objective still returns the final
    /// objective; with three objectives, index 3 reads entry 2. The list needs at least one
    /// objective.
    /// </summary>
    public MissionObjective CurrentObjective { get { return objectives[Mathf.Clamp(currObj, 0, objectives.Count - 1)]; } }

    public int CurrentObjectiveID { get { return currObj; } }


    public string MissionName { get { return missionName; } }
    public string MissionDesc { get { return missionDescription;  } }
    public string MissionDate { get { return missionDate; } }
    public string MissionLocation { get { return missionLocation;  } }

    public TextAsset Briefing { get { return briefing; } }


    int currObj;

    public void Reset()
    {
        currObj = 0;
    }

    /// <summary>
    /// Increments first, then reports whether another objective remains; with three objectives,
    /// moving from index 2 to 3 returns false.
    /// </summary>
    public bool AdvanceObjective(bool succeeded = true)
    {
        currObj++;

        if (currObj < objectives.Count)
        {
            return true;
        }

        return false;
    }
}
