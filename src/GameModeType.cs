/// <summary>
/// Play mode; opting out of or finishing a tournament sets Normal.
/// </summary>
public enum GameModeType
{
    Normal,
    Tournament
}
