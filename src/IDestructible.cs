/// <summary>
/// Marks what can be damaged and destroyed; Destructible is the one implementation.
/// </summary>
public interface IDestructible
{
}
