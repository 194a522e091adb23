/*
 * Bit flags for a car's driving state; drift and honk combine to 3.
 */
using System;

namespace Landfall.Network
{
    [Flags]
    public enum CarDrivingState : byte
    {
        None = 0,
        TokyoDrift = 1,
        Honking = 2
    }
}
