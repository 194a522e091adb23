/*
 * Bit flags for a shot; ContainsDirection says aim data comes with it.
 */
using System;

namespace Landfall.Network
{
    [Flags]
    public enum FiringMode : byte
    {
        Semi = 1,
        Burst = 2,
        FullAutoStart = 4,
        FullAutoStop = 8,
        ContainsDirection = 16
    }
}
