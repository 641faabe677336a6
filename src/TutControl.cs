/// <summary>
/// Eleven controls numbered 0 to 10, from pitch to look.
/// </summary>
public enum TutControl { pitch, roll, yaw, throttleUp, throttleDown, lockon, fire1, fire2, map, perspective, look };
