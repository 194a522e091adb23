/*
 * A world item identified by an item index, with equip slots as bit flags and attachment slots as
 * a plain enum.
 */
using System;
using UnityEngine;

public class Pickup : MonoBehaviour
{
    public int m_itemIndex;

    [Flags]
    public enum EquipSlots
    {
        /// <summary>
        /// Powers of two, so WeaponHandler can build slot i as 1 &lt;&lt; i and test a byte flag
        /// with a bitwise and.
        /// </summary>
        WeaponSlot01 = 1,
        WeaponSlot02 = 2,
        WeaponSlot03 = 4,
        ThrowableSlot = 8
    }

    public enum AttatchSlot
    {
        Barrel,
        Scope
    }

    public static Pickup Spawn(int itemIndex)
    {
        Pickup pickup = new GameObject("Pickup " + itemIndex).AddComponent<Pickup>();
        pickup.m_itemIndex = itemIndex;
        return pickup;
    }
}
