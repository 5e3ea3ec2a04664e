/*
 * Renders one ranked row of the damage meter: an icon, the position and name, the amount with its
 * percentage of the column total, and a bar filled to that share.
 */
using UnityEngine;

namespace Pelteto
{
public class DamageMeterItem : MonoBehaviour
{
    [SerializeField]
    UITexture _iconTexture;
    [SerializeField]
    UILabel _nameLabel;
    [SerializeField]
    UILabel _totalDamageLabel;
    [SerializeField]
    UISlider _ratioSlider;
    [SerializeField]
    UISprite _ratioForegroundSprite;

    public void setDamageMeteInfo(DamageMeterInfo info, ulong totalDamage, int index)
    {
        if (string.IsNullOrEmpty(info.iconName))
        {
            _iconTexture.enabled = false;
        }
        else
        {
            _iconTexture.enabled = true;

            _iconTexture.mainTexture = MonoSingleton<ResourceManager>.instance.loadCardIconTexture(info.iconName);
        }
        
        // index is zero-based, so the first row reads "1. name".
        _nameLabel.text = string.Format("{0}. {1}", (index + 1).ToString(), info.name);
        // For example, 250 out of a 1000 total gives a ratio of 0.25, shown as 25% with a slider
        // value of 0.25; 1 out of 3 shows as 33.3% because of the 0.# format.
        double ratio = (double)info.damage / (double)totalDamage;
        _totalDamageLabel.text = string.Format("{0} ({1:0.#}%)", L10n.toIntString(info.damage), ratio * 100f);
        _ratioSlider.value = (float)ratio;
    }

    public void setSliderColor(Color color)
    {
        _ratioForegroundSprite.color = color;
    }
}
}
