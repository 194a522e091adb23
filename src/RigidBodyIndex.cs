/*
 * Stores a byte index given through Init.
 */
using UnityEngine;

public class RigidBodyIndex : MonoBehaviour
{
    public byte index;

    public void Init(byte rigIndex)
    {
        index = rigIndex;
    }
}
