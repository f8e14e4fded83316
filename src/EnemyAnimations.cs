/// <summary>
/// The names are the enemy skeleton's animation names.
/// </summary>
public enum EnemyAnimations
{
    born,
    idle,
    hurt,
    die
}
