// Stands in for the engine's Quaternion; the math hands on to System.Numerics. Euler angles are in
// degrees, applied z, then x, then y.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public Vector3 eulerAngles
        {
            get
            {
                double pitch = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
                double yaw = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
                double roll = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
                return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
            }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            const float toRadians = (float)(Math.PI / 180);
            return From(System.Numerics.Quaternion.CreateFromYawPitchRoll(y * toRadians, x * toRadians, z * toRadians));
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            System.Numerics.Quaternion na = new System.Numerics.Quaternion(a.x, a.y, a.z, a.w);
            System.Numerics.Quaternion nb = new System.Numerics.Quaternion(b.x, b.y, b.z, b.w);
            return From(System.Numerics.Quaternion.Lerp(na, nb, Mathf.Clamp(t, 0, 1)));
        }

        private static Quaternion From(System.Numerics.Quaternion q)
        {
            return new Quaternion(q.X, q.Y, q.Z, q.W);
        }

        private static float Degrees(double radians)
        {
            double degrees = radians * 180 / Math.PI;
            return (float)((degrees % 360 + 360) % 360);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F3}, {1:F3}, {2:F3}, {3:F3})", x, y, z, w);
        }
    }
}
