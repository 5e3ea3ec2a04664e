/*
 * Persistent singleton that spawns a waiting indicator on request, returning null when asset
 * bundles or GUI prefabs cannot be used.
 */
namespace Pelteto
{
    using UnityEngine;

    public class WaitingController : MonoSingleton<WaitingController>
    {
        private const string prefabName = "waiting";

        public int waitingCount;

        public override void Init()
        {
            // Keeps this controller's object alive across scene loads.
            DontDestroyOnLoad(this);
        }

        public GuiWaiting show( GuiWaiting.TextType type = GuiWaiting.TextType.loading, bool isInvisibleLoading = false )
        {
            if (Lnk.AssetUpdater.canUseAssetBundle == false)
            {
                return null;
            }

            // While a loading scene controller exists, the indicator is always shown in invisible
            // mode, whatever the caller passed.
            if (MonoSingleton<LoadingSceneController>.hasInstance())
            {
                isInvisibleLoading = true;
            }

            if (!MonoSingleton<ResourceManager>.instance.canLoadGuiPrefab())
            {
                return null;
            }

            var prefab = MonoSingleton<ResourceManager>.instance.loadGuiPrefab(prefabName);
            if (prefab == null)
            {
                return null;
            }

            // Each call instantiates a new indicator, and this class keeps no reference to it, so
            // the caller owns the returned object.
            GameObject obj = GameObject.Instantiate(prefab) as GameObject;
            GuiWaiting waiting = obj.GetComponent<GuiWaiting>();
            waiting.setTextSprite(type);
            waiting.show(isInvisibleLoading);
            return waiting;
        }
    }
}
