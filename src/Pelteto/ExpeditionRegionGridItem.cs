/*
 * Shows one region name in a grid cell. A closed region gets its block overlay enabled and a dark
 * button tint, and any new-region marker is hidden.
 */
using UnityEngine;

namespace Pelteto
{
	public class ExpeditionRegionGridItem : MonoBehaviour
	{
		public GUIExpeditionRegion guiLinker;

		public void set(string name, bool isOpened)
		{
			guiLinker.regionName.text = name;
			guiLinker.block.enabled = !isOpened;
			guiLinker.button.color = isOpened ? Colors.normalColor : Colors.dialogFxDark;

			if( guiLinker.newRegion != null)
			{
				guiLinker.newRegion.SetActive(false);
			}
		}
	}
}
