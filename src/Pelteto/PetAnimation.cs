using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A pet only idles or runs while it follows its stand.
    /// </summary>
    public class PetAnimation : NpcAnimation
    {
        public void setPetIdleAnimation()
        {
            setMoveSpeed(0f, 1f);
        }

        public void setPetRunAnimation()
        {
            setMoveSpeed(1f, 1f);
        }
    }
}
