/*
 * Spins this object every frame by per-axis speeds in degrees per second, scaled by
 * Time.deltaTime; for example, speedY 90 turns it a quarter turn each second.
 */
namespace Pelteto
{
    using UnityEngine;
    public class RotateTransform : MonoBehaviour
    {
        [SerializeField]
        private float speedX;
        [SerializeField]
        private float speedY;
        [SerializeField]
        private float speedZ;

        Transform _transform;
        void Awake()
        {
            _transform = transform;
        }

        void Update()
        {
            Vector3 rotate = new Vector3(speedX, speedY, speedZ);
            _transform.Rotate(rotate * Time.deltaTime);
        }

    }
}
