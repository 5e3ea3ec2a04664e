using UnityEngine;

namespace Pelteto
{
    public static class Gui
    {
        static readonly string[] sizeUnits = { "B", "KB", "MB", "GB" };

        /// <summary>
        /// A byte count for the player, e.g. 1536 gives "1.5 KB".
        /// </summary>
        static public string getSizeString(long bytes)
        {
            double size = bytes;
            int unit = 0;
            while (size >= 1024.0 && unit < sizeUnits.Length - 1)
            {
                size /= 1024.0;
                ++unit;
            }
            return unit == 0 ? string.Format("{0} {1}", bytes, sizeUnits[0]) : string.Format("{0:0.#} {1}", size, sizeUnits[unit]);
        }

        /// <summary>
        /// Sets an icon given as (atlas name, sprite name).
        /// </summary>
        static public void setSprite(UISprite sprite, KeyValue atlasAndSprite)
        {
            sprite.atlas = MonoSingleton<ResourceManager>.instance.loadAtlas(atlasAndSprite.key);
            sprite.spriteName = atlasAndSprite.value;
        }
    }
}
