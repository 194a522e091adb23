/*
 * Equips a picked-up item and makes the weapon handler hold it; spawns a thrown item at a given
 * pose.
 */
using UnityEngine;

public class InteractionHandler : MonoBehaviour
{
    public bool hasTranscended;

    public void PickUp(Pickup pickup, bool fromNetwork, Pickup.EquipSlots slot, int quantity)
    {
        // Must run before WeaponChanged, which reads this slot back from the same inventory to
        // choose rightWeapon.
        GetComponent<Player>().m_inventory.Equip(pickup, slot);
        GetComponent<WeaponHandler>().WeaponChanged(slot);
    }

    public Pickup NetworkThrow(int itemIdentifier, int newIndex, int quantity, Vector3 position, Vector3 rotation, byte thrower, Transform throwerTransform)
    {
        Pickup pickup = Pickup.Spawn(itemIdentifier);
        pickup.transform.position = position;
        // The rotation is applied as Euler angles in degrees.
        pickup.transform.eulerAngles = rotation;
        return pickup;
    }
}
