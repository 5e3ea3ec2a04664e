using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Spins a shown avatar when it is dragged through the entity camera (NGUI sends OnDrag).
    /// </summary>
    public class HomeRotate : MonoBehaviour
    {
        public float degreesPerPixel = 0.5f;

        UICamera _entityCamera;

        public void setEntityCamera(UICamera entityCamera)
        {
            _entityCamera = entityCamera;
        }

        void OnDrag(Vector2 delta)
        {
            if (_entityCamera == null || !_entityCamera.enabled)
            {
                return;
            }
            transform.Rotate(0f, -delta.x * degreesPerPixel, 0f);
        }
    }
}
