/*
 * Tase stores the latest multiplier, replacing any earlier one.
 */
using UnityEngine;

public class PhysicsEffects : MonoBehaviour
{
    public float taseMultiplier;

    public void Tase(float multiplier)
    {
        taseMultiplier = multiplier;
    }
}
