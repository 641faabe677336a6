/// <summary>
/// Six sizes; SetPieces builds with small, medium, big and superstructureBoom.
/// </summary>
public enum ExplosionSize { small, medium, big, hurtEverything, hurtPlayers, superstructureBoom };
