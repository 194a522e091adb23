/*
 * Keeps the equipped item and its attachment list in two dictionaries keyed by equip slot. Equip
 * resets the slot's attachment list, so attachments must be added after the item they belong to.
 * Looking up a slot that was never set gives null or empty arrays, while Attach on such a slot
 * throws.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Per equip slot, the equipped pickup and the attachments on it.
/// </summary>
public class Inventory
{
    private readonly Dictionary<Pickup.EquipSlots, Pickup> m_Equipment = new Dictionary<Pickup.EquipSlots, Pickup>();
    private readonly Dictionary<Pickup.EquipSlots, List<(Pickup.AttatchSlot Slot, int ItemIndex)>> m_Attachments =
        new Dictionary<Pickup.EquipSlots, List<(Pickup.AttatchSlot Slot, int ItemIndex)>>();

    public void Equip(Pickup pickup, Pickup.EquipSlots slot)
    {
        m_Equipment[slot] = pickup;
        m_Attachments[slot] = new List<(Pickup.AttatchSlot Slot, int ItemIndex)>();
    }

    public void Attach(Pickup.EquipSlots slot, Pickup.AttatchSlot attachSlot, int itemIndex)
    {
        // Throws KeyNotFoundException for a slot that was never equipped; duplicates are kept, in
        // call order.
        m_Attachments[slot].Add((attachSlot, itemIndex));
    }

    public Pickup GetEquipmentInSlot(Pickup.EquipSlots slot)
    {
        Pickup pickup;
        // A slot never equipped gives null, the same as one equipped with null.
        return m_Equipment.TryGetValue(slot, out pickup) ? pickup : null;
    }

    /// <summary>
    /// The two arrays run in parallel: attached[i] is the item index for returned slot i. For
    /// example, Barrel 4 then Scope 7 gives [Barrel, Scope] and [4, 7].
    /// </summary>
    public Pickup.AttatchSlot[] GetAllAttatchedSlots(Pickup.EquipSlots slot, out int[] attached)
    {
        List<(Pickup.AttatchSlot Slot, int ItemIndex)> attachments;
        if (!m_Attachments.TryGetValue(slot, out attachments))
            attachments = new List<(Pickup.AttatchSlot Slot, int ItemIndex)>();

        attached = attachments.Select(a => a.ItemIndex).ToArray();
        return attachments.Select(a => a.Slot).ToArray();
    }
}
