/// <summary>
/// SetPieces requests the harbour reinforcements under objectiveIndex; none is 0.
/// </summary>
public enum EnemyRequestCriteria { none, objectiveIndex };
