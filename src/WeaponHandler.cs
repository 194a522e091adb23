/*
 * Tracks the held weapon in rightWeapon, resolving it from the Player's inventory each time a slot
 * is held. A local change goes through WeaponChanged, which holds the slot and then runs the
 * registered callbacks. A received change rebuilds the three weapon slots with newly spawned
 * weapons and holds each slot whose bit is set in the flag.
 */
using System;
using UnityEngine;

public class WeaponHandler : MonoBehaviour
{
    public Weapon rightWeapon;
    public bool isDualWeilding;

    private Action<Pickup.EquipSlots> m_OnChangedWeapon;

    /// <summary>
    /// Spawned weapons carry both Weapon and Gun, so holding one makes InputHandler.Fire a ranged
    /// shot.
    /// </summary>
    public static Pickup SpawnWeapon(int itemIndex)
    {
        Pickup pickup = Pickup.Spawn(itemIndex);
        pickup.gameObject.AddComponent<Weapon>();
        pickup.gameObject.AddComponent<Gun>();
        return pickup;
    }

    public void AddOnChangedWeaponAction(Action<Pickup.EquipSlots> action)
    {
        m_OnChangedWeapon += action;
    }

    public void WeaponChanged(Pickup.EquipSlots slot)
    {
        Hold(slot);
        m_OnChangedWeapon?.Invoke(slot);
    }

    /// <summary>
    /// Each of the three slots takes its item index (-1 empty) and the two attachment entries that
    /// NetworkPlayer.OnWeaponChanged sends for it, barrel first.
    /// </summary>
    public void NetworkChangeWeapons(int first, int second, int third, byte slotFlag, int[] attach)
    {
        Inventory inventory = GetComponent<Player>().m_inventory;
        int[] indices = { first, second, third };
        for (int i = 0; i < indices.Length; i++)
        {
            // Slot i is bit i: 0 gives WeaponSlot01, 1 gives WeaponSlot02 and 2 gives
            // WeaponSlot03.
            Pickup.EquipSlots slot = (Pickup.EquipSlots)(1 << i);
            // Equip comes before the attachments because it resets the slot's attachment list; a
            // negative index leaves the slot holding null.
            inventory.Equip(indices[i] < 0 ? null : SpawnWeapon(indices[i]), slot);
            // attach needs at least six entries, two per slot; e.g. {3, -1, ...} gives slot one a
            // barrel of item 3 and no scope.
            if (attach[i * 2] >= 0)
                inventory.Attach(slot, Pickup.AttatchSlot.Barrel, attach[i * 2]);
            if (attach[i * 2 + 1] >= 0)
                inventory.Attach(slot, Pickup.AttatchSlot.Scope, attach[i * 2 + 1]);
            // With several bits set, the last one in order wins; e.g. flag 5 holds slot one, then
            // slot three, and ends on slot three.
            if (((Pickup.EquipSlots)slotFlag & slot) != 0)
                Hold(slot);
        }
    }

    private void Hold(Pickup.EquipSlots slot)
    {
        Pickup pickup = GetComponent<Player>().m_inventory.GetEquipmentInSlot(slot);
        // An empty slot, or a pickup without a Weapon, leaves rightWeapon null, so Fire attacks in
        // melee.
        rightWeapon = pickup ? pickup.GetComponent<Weapon>() : null;
    }
}
