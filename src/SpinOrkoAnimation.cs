/// <summary>
/// The names are the spin skeleton's animation names; each plays on the track of its number, in
/// the order of the spin: spin_1, weapon_spin_2, then weapon_idle.
/// </summary>
public enum SpinOrkoAnimation
{
    idle = 0,
    spin_1 = 1,
    weapon_spin_2 = 2,
    weapon_idle = 3
}
