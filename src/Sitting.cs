/*
 * Holds the current seat: set on GetIn, and cleared to null on any other action.
 */
using Landfall.Network;
using UnityEngine;

public class Sitting : MonoBehaviour
{
    public Seat seat;

    public void NetworkForceSit(Seat newSeat, SeatAction action)
    {
        seat = action == SeatAction.GetIn ? newSeat : null;
    }
}
