/*
 * Records a heal received from the network by setting healed.
 */
using UnityEngine;

public class Healing : MonoBehaviour
{
    public bool healed;

    public void NetworkHealed()
    {
        healed = true;
    }
}
