/*
 * An empty marker component on the body's camera node.
 */
using UnityEngine;

public class PlayerCamera : MonoBehaviour
{
}
