/*
 * Holds one flag, which GetRipt sets to true.
 */
using UnityEngine;

public class Gains : MonoBehaviour
{
    public bool isRipped;

    public void GetRipt()
    {
        isRipped = true;
    }
}
