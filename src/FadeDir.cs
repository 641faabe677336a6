/// <summary>
/// Two values: toIn is the default, 0, and toOut is 1.
/// </summary>
public enum FadeDir { toIn, toOut };
