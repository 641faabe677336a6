// Values index HangarController's ambience array.
public enum HangarAmbienceType { normal, emergency };
