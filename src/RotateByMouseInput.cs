/*
 * An empty marker component on the rotation node, found by type for its yaw.
 */
using UnityEngine;

public class RotateByMouseInput : MonoBehaviour
{
}
