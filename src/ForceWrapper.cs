/// <summary>
/// An empty type passed with damage as the force of a hit.
/// </summary>
public class ForceWrapper
{
}
