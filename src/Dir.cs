/// <summary>
/// Five values; none is the default, 0, meaning no direction.
/// </summary>
public enum Dir { none, up, down, left, right };
