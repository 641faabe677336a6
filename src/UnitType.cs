/// <summary>
/// Four unit kinds: enemy 0, allies 1, player 2, whale 3.
/// </summary>
public enum UnitType { enemy, allies, player, whale };
