// Stand-in for XInputDotNetPure's PlayerIndex; the game only names the namespace, no gamepad is driven.
namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
    }
}
