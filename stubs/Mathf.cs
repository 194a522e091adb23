// Stands in for the engine's Mathf. Clamp tests min before max, so Clamp(-5, 0, -5) gives 0.
namespace UnityEngine
{
    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }
    }
}
