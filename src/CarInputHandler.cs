/*
 * Holds a car's input direction and two boolean input flags.
 */
using UnityEngine;

public class CarInputHandler : MonoBehaviour
{
    public Vector3 inputDirection;
    public bool pressedH;
    public bool space;
}
