/*
 * Adapts Yarn's value-based storage calls to number calls: GetValue wraps GetNumber's result, and
 * SetValue passes the value's number form to SetNumber. As shown, GetNumber returns 0 for any name
 * and SetNumber stores nothing.
 */
using Yarn;
using Yarn.Unity;
using UnityEngine;

public class BriefingVariableStorage : VariableStorageBehaviour
{

    public override void ResetToDefaults()
    {
    }

    public override void Clear()
    {
        base.Clear();
    }

    public override void SetNumber(string variableName, float number)
    {
       
    }

    public override float GetNumber(string variableName)
    {
        
        return 0f;
    }

    public override Yarn.Value GetValue(string variableName)
    {
        return new Yarn.Value(GetNumber(variableName));
    }

    public override void SetValue(string variableName, Yarn.Value value)
    {
        SetNumber(variableName, value.AsNumber);
    }
}
