/*
 * Bit flags for a player's state; Buff and Transcend combine to 3.
 */
using System;

namespace TABG
{
    [Flags]
    public enum TABGPlayerState : byte
    {
        None = 0,
        Buff = 1,
        Transcend = 2
    }
}
