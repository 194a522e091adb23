/*
 * Launch adds the same velocity change to each rigidbody on an active object in the body.
 */
using UnityEngine;

public class Skydiving : MonoBehaviour
{
    public void Launch(Vector3 velocity)
    {
        foreach (Rigidbody rigidbody in GetComponentsInChildren<Rigidbody>())
            rigidbody.AddForce(velocity, ForceMode.VelocityChange);
    }
}
