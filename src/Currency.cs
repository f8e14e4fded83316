/// <summary>
/// The value indexes the currency icon arrays and sets a coin's sorting order; Coin, Gem and Key
/// follow the sprite numbers of GameSetting's unit icons.
/// </summary>
public enum Currency
{
    Coin = 0,
    Gem = 1,
    Key = 2,
    BlueCoin = 3,
    TournamentPoint = 4,
    Artifact = 5,
    NA = 6
}
