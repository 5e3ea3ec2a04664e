using UnityEngine;

namespace Pelteto
{
    static public class CameraUtil
    {
        /// <summary>
        /// True when the target is in front of the camera and inside its view, widened on each side
        /// by margin (in viewport units, 0 = the exact frame).
        /// </summary>
        static public bool isVisible(Camera camera, Transform target, float margin)
        {
            if (camera == null || target == null)
            {
                return false;
            }

            Vector3 local = camera.transform.InverseTransformPoint(target.position);
            if (local.z <= camera.nearClipPlane || local.z >= camera.farClipPlane)
            {
                return false;
            }

            // The projection expects the view space of a camera looking down -z.
            Matrix4x4 m = camera.projectionMatrix;
            float z = -local.z;
            float w = m.m30 * local.x + m.m31 * local.y + m.m32 * z + m.m33;
            float x = (m.m00 * local.x + m.m01 * local.y + m.m02 * z + m.m03) / w;
            float y = (m.m10 * local.x + m.m11 * local.y + m.m12 * z + m.m13) / w;
            float limit = 1f + margin * 2f;
            return Mathf.Abs(x) <= limit && Mathf.Abs(y) <= limit;
        }
    }
}
