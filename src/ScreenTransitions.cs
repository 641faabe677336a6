/// <summary>
/// Two transition kinds: wipe is 0 and toCredits is 1.
/// </summary>
public enum ScreenTransitions { wipe, toCredits };
