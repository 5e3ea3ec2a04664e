using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// A player's effects, with the ring that shows the reach of its combo attack.
    /// </summary>
    public class PlayerFx : CharacterFx
    {
        public GameObject comboRangeEffect;

        public void enableComboRangeEffect(bool on)
        {
            if (comboRangeEffect != null)
            {
                comboRangeEffect.SetActive(on);
            }
        }
    }
}
