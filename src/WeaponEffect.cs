/*
 * The byte-sized effect sent with ClientDoEffect: Tase is 0 and Skydiving is 1.
 */
namespace Landfall.Network
{
    public enum WeaponEffect : byte
    {
        Tase,
        Skydiving
    }
}
