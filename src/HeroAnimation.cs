/// <summary>
/// A hero fight's steps; in lower case, they name skeleton animations.
/// </summary>
public enum HeroAnimation
{
    Idle,
    Attack,
    Dead
}
