/*
 * Holds the inventory; Initialize records a local body in the static localPlayer.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public static Player localPlayer;

    public Inventory m_inventory = new Inventory();

    public void Initialize(bool isLocal)
    {
        if (isLocal)
            localPlayer = this;
    }
}
