/*
 * Asset grouping a mission's Fleece dialogue: conversations, Jumper entries for mission success,
 * mission failure and low time, and the objective chatter.
 */
using Fleece;
using UnityEngine;

[CreateAssetMenu(fileName = "Chatter", menuName = "GameData/Chatter", order = 1)]
public class MissionChatter : ScriptableObject
{
    public Conversation[] convo;

    public Jumper endOfMissionSuccess;
    public Jumper endOfMissionFailure;
    public Jumper lowTime;

    public ObjectiveChatter objectiveChatter;
}
