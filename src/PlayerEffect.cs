/// <summary>
/// An empty base type; Taser derives from it.
/// </summary>
public class PlayerEffect
{
}
