// Stands in for the engine's Camera; nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }
}
