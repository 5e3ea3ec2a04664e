/*
 * Shows the TotalWar result banner and the coin amount, and hands the result animation's event to
 * a function supplied by the caller.
 */
using Pelteto;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
/// <summary>
/// TotalWar 결과.
/// </summary>
public class ClearResultTotalWar : MonoBehaviour
{
	[SerializeField] UILabel _adventureCoin;
	[SerializeField] UISprite _result;
    private GuiAnimationEventHandler _animationEventHandler;

    public void setResult(bool isWin, int amount)
    {
        if (!isWin)
        {
            // On a loss, the Victory part of the sprite name becomes Defeat, and MakePixelPerfect
            // resizes the widget to the new sprite.
            _result.spriteName = _result.spriteName.Replace("Victory", "Defeat");
            _result.MakePixelPerfect();
        }

        _adventureCoin.text = amount.ToString();
    }

    public void setAnimationEvent(GuiAnimationEventHandler.dAnimationFunc animationEvent)
    {
        _animationEventHandler = GetComponent<GuiAnimationEventHandler>();
        _animationEventHandler.setSkippableClipName("TotalWarResultAni");
        _animationEventHandler.animationEvent = animationEvent;
    }
}
}
