namespace CalviNor
{
    /// <summary>
    /// An entry of a set that Calculation draws from: its id and its weight.
    /// </summary>
    public interface IProbability
    {
        int Id { get; }
        float Probability { get; }
    }
}
