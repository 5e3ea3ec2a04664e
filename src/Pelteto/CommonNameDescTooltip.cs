/*
 * Singleton that loads one shared name and description tooltip under itself on Init. It shows the
 * tooltip just above a world position and keeps it inside a local horizontal range of -640 to 640.
 */
using UnityEngine;
using Pelteto;

namespace Pelteto
{
public class CommonNameDescTooltip : MonoSingleton<CommonNameDescTooltip> 
{
	public NameDescTooltipEx tooltip { get; private set; }

    public override void Init()
    {
		loadResource();
    }

	public void showTooltip(DataCode.Value code, int casterLevel, int skillLevel, Vector3 worldPos)
	{
		var cache = tooltip.moveRoot.transform;
		cache.position = worldPos;

		var localPos = cache.localPosition;
		// Raises the tooltip by half its height plus 10, then clamps x. For example, a width of
		// 300 at x 550 reaches 700, so x becomes 470.
		localPos.y += tooltip.height / 2f + 10f;

		if (640f < localPos.x + tooltip.width / 2f) // 오른쪽 끝 체크
		{
			localPos.x = 640f - tooltip.width / 2f - 20f;
		}
		else if (-640f > localPos.x - tooltip.width / 2f) // 왼쪽 끝 체크
		{
			localPos.x = -640f + tooltip.width / 2f+10f;
		}

		cache.localPosition = localPos;

		tooltip.setData(code, casterLevel, skillLevel, false);
		tooltip.setActive(true);
	}

	private void loadResource()
	{
		if (tooltip == null)
		{
			var obj = MonoSingleton<ResourceManager>.instance.loadGui("CommonNameDescTooltip");

			if (obj == null)
			{
				return;
			}

			obj.transform.parent = gameObject.transform;
			tooltip = obj.GetComponentInChildren<NameDescTooltipEx>();
		}
	}
}
}
