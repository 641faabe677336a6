/// <summary>
/// Four values in order: retry 0, next 1, hangar 2, menu 3.
/// </summary>
public enum PostLevelDecisionType { retry, next, hangar, menu };
