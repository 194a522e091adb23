/*
 * Records revive state received from the network on both sides: the reviver's target hip and
 * health, and whether this body is being revived.
 */
using UnityEngine;

public class Resurection : MonoBehaviour
{
    public Transform revivingHip;
    public GameObject lastRevived;
    public bool isBeingRevived;
    public float reviveHealth;

    public void NetworkStartRessing(Transform hip, float health)
    {
        revivingHip = hip;
        reviveHealth = health;
    }

    public void NetworkFinishedRessing(GameObject revived)
    {
        // Clears the target hip and keeps the revived object; reviveHealth is left as it was.
        revivingHip = null;
        lastRevived = revived;
    }

    public void NetworkStartBeingRessed(float health)
    {
        isBeingRevived = true;
        reviveHealth = health;
    }

    public void NetworkStopBeingRessed()
    {
        // Only clears the flag; reviveHealth keeps its last value.
        isBeingRevived = false;
    }
}
