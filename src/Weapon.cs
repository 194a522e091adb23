/*
 * A weapon whose gun property looks up the Gun on the same object on every read.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public Gun gun { get { return GetComponent<Gun>(); } }
}
