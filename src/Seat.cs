using UnityEngine;

public class Seat : MonoBehaviour
{
    /// <summary>
    /// The driver's input; null on a passenger seat.
    /// </summary>
    public CarInputHandler inputHandler;
}
