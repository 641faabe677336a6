/// <summary>
/// Four target kinds numbered 0 to 3, air first, structure last.
/// </summary>
public enum TargetType { air, surface, submerged, structure };
