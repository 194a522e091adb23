/// <summary>
/// A PlayerEffect subtype with no members of its own.
/// </summary>
public class Taser : PlayerEffect
{
}
