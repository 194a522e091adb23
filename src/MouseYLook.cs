/*
 * An empty marker component on the look node, found by type to set or read its rotation.
 */
using UnityEngine;

public class MouseYLook : MonoBehaviour
{
}
