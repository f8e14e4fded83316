/// <summary>
/// An entry of a set that Calculation draws from by its Probability.
/// </summary>
public interface ProbabilitySet : CalviNor.IProbability
{
}
