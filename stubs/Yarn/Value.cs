// Stand-in for Yarn's Value: a variable's value (numbers only, as the game stores them).
namespace Yarn
{
    public class Value
    {
        public Value(float number)
        {
            AsNumber = number;
        }

        public float AsNumber { get; }
    }
}
