using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The effects a costume puts on a character.
    /// </summary>
    public class CostumeController : MonoBehaviour
    {
        public GameObject[] costumeEffects;

        public void syncEffectLayerCharacter()
        {
            for (int i = 0; i < costumeEffects.Length; ++i)
            {
                NGUITools.SetLayer(costumeEffects[i], gameObject.layer);
            }
        }
    }
}
