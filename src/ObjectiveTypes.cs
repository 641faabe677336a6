/// <summary>
/// Six objective kinds, numbered 0 to 5, destroyTargets first.
/// </summary>
public enum ObjectiveTypes { destroyTargets, getToWaypoint, waitForClock, scorePoints, stealth_optional, stealth_mandatory };
