using System;

/// <summary>
/// A condition to be asked again until it holds, such as a loading popup waiting for a result.
/// </summary>
public class ConditionResult
{
    private readonly Func<bool> condition;

    public ConditionResult(Func<bool> condition)
    {
        this.condition = condition;
    }

    public bool Result { get { return condition(); } }
}
