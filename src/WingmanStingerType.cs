/// <summary>
/// Seven stinger cases numbered 0 to 6, assist first, killedAce last.
/// </summary>
public enum WingmanStingerType { assist, killed, lowHealth, playerLowHealth, playerKilled, playerKill, killedAce };
