/// <summary>
/// The two kinds of attack a shot reports: Ranged is 0 and Melee is 1.
/// </summary>
public enum WeaponType
{
    Ranged,
    Melee
}
