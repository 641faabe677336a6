/// <summary>
/// One value, none, which is also the default.
/// </summary>
public enum EnemyFormation { none };
