using UnityEngine;

namespace Pelteto
{
    public static class Vector
    {
        static public readonly Vector2 zero2 = Vector2.zero;
        static public readonly Vector3 zero3 = Vector3.zero;
        static public readonly Vector3 one3 = Vector3.one;
        static public readonly Vector3 forward3 = Vector3.forward;
        static public readonly Vector3 up3 = Vector3.up;
        static public readonly Vector3 right3 = Vector3.right;

        /// <summary>
        /// Squared distance on the ground plane; height is left out.
        /// </summary>
        static public float getSqrDistanceXZ(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x;
            float dz = a.z - b.z;
            return dx * dx + dz * dz;
        }

        static public float getSqrDistanceXZ(Transform a, Transform b)
        {
            return getSqrDistanceXZ(a.position, b.position);
        }

        /// <summary>
        /// Angle in degrees from one direction to the other, negative when turning against the
        /// axis.
        /// </summary>
        static public float getSignedAngle(Vector3 from, Vector3 to, Vector3 axis)
        {
            float angle = Vector3.Angle(from, to);
            return Vector3.Dot(axis, Vector3.Cross(from, to)) < 0f ? -angle : angle;
        }
    }
}
