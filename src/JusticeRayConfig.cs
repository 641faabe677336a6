/// <summary>
/// Three values in declaration order: neutral 0, antiAir 1, antiDepth 2.
/// </summary>
public enum JusticeRayConfig { neutral, antiAir, antiDepth };
