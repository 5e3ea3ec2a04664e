using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The lobby's fishing: whether the local player is fishing, and leaving it.
    /// </summary>
    public class FishingController : MonoSingleton<FishingController>
    {
        public bool isFishing { get; private set; }

        /// <summary>
        /// Stops fishing and closes the fishing dialog if it is open.
        /// </summary>
        public void closeFishing()
        {
            isFishing = false;

            var dialog = FindObjectOfType<DialogFishing>();
            if (dialog != null)
            {
                dialog.endFishing();
                dialog.closeFishing();
            }
        }
    }
}
