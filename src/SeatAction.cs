/*
 * A byte-sized seat request: GetIn is 0 and GetOut is 1.
 */
namespace Landfall.Network
{
    public enum SeatAction : byte
    {
        GetIn,
        GetOut
    }
}
