/*
 * An empty marker component; code finds the hip part by this type.
 */
using UnityEngine;

public class Hip : MonoBehaviour
{
}
