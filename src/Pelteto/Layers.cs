using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Physics layers of the battle: each side's bodies and weapons. A weapon collides only with
    /// the other side's bodies.
    /// </summary>
    public static class Layers
    {
        const int ally = 9;
        const int enemy = 10;
        const int allyWeapon = 14;
        const int enemyWeapon = 15;

        static public bool hasLayer(int layerMask, int layer)
        {
            return (layerMask & (1 << layer)) != 0;
        }

        static public int getWeaponLayer(BaseCharacter owner)
        {
            return owner.gameObject.layer == enemy ? enemyWeapon : allyWeapon;
        }

        static public int getCollisionLayerMaskOfWeapon(int weaponLayer)
        {
            return 1 << (weaponLayer == enemyWeapon ? ally : enemy);
        }
    }
}
