/*
 * Asset kinds numbered from 0 in order: Particle is 0 and EmptyObject is 6.
 */
namespace Pelteto
{
    public enum AssetType
    {
        Particle = 0,
        EquipParticle,
        CinemaParticle,
        Projectile,
        Npc,
        Fish,
        EmptyObject,
    }
}
