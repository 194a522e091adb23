/// <summary>
/// Holds one global static flag, scramble, which starts false.
/// </summary>
public static class YaBoyMileyCyrus
{
    public static bool scramble;
}
