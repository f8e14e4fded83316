/// <summary>
/// Matched against the Rarity numbers of the artifact data; R is the rainbow rarity.
/// </summary>
public enum Rarity
{
    R = 4
}
