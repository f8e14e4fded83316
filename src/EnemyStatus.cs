/// <summary>
/// Whether the current Enemy still takes hits; a Dead one refuses them.
/// </summary>
public enum EnemyStatus
{
    Alive,
    Dead
}
