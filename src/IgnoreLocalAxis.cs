/*
 * An empty marker component, placed on the arms node of a player body.
 */
using UnityEngine;

public class IgnoreLocalAxis : MonoBehaviour
{
}
