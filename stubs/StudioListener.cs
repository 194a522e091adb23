// Stands in for the sound system's listener on a camera.
using UnityEngine;

namespace FMODUnity
{
    public class StudioListener : MonoBehaviour
    {
    }
}
