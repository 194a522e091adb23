/*
 * Holds a car's main rig transform as a public field.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
    public Transform mainRig;
}
