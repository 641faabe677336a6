// Values index GameMaster's songs array; none (-1) stops the music.
public enum MissionSong { none = -1, mainTheme, combat, credits };
