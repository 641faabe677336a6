// Stand-in for Yarn for Unity's VariableStorageBehaviour: the storage interface a dialogue's variables go through.
using UnityEngine;

namespace Yarn.Unity
{
    public abstract class VariableStorageBehaviour : MonoBehaviour
    {
        public abstract void ResetToDefaults();

        public virtual void Clear()
        {
            ResetToDefaults();
        }

        public virtual void SetNumber(string variableName, float number) => SetValue(variableName, new Value(number));

        public virtual float GetNumber(string variableName) => GetValue(variableName).AsNumber;

        public abstract Value GetValue(string variableName);

        public abstract void SetValue(string variableName, Value value);
    }
}
