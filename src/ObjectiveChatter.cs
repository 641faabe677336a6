using Fleece;

/// <summary>
/// Chatter slots of a mission: 0..2 for the score milestones (ScoreCompletion), 0 and 1 for the
/// anti-air and anti-depth justice ray, 0 for blown cover.
/// </summary>
[System.Serializable]
public class ObjectiveChatter
{
    public Jumper[] chatter;
}
