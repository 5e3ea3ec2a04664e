/*
 * Groups the widgets of an expedition reward panel. Each `setItemInfo` overload shows an item icon
 * under `itemIconTransform` for a valid item code or a non-null inventory item. Otherwise it hides
 * the icon object stored from an earlier call, if that object is active.
 */
using System;
using UnityEngine;

namespace Pelteto
{
	[Serializable]
	public struct GUIExpeditionReward
	{
		public UILabel title;
		public GameObject itemButton;
		public UILabel exp;
		public UILabel gold;
		public UITweener brightFx;
		public UITweener scaleFx;

		public Transform itemIconTransform;
		/// <summary>
		/// This is a struct, so these cached fields live in whichever copy the method is called on;
		/// calls made through a copy do not update the stored field.
		/// </summary>
		private GameObject _itemIconObject;
		private InventoryItemIcon _itemIcon;

		public void setItemInfo(DataCode.Value itemDataCode)
		{
			if (DataCode.isValid(itemDataCode))
			{
				_itemIcon = GUIObject.activate<InventoryItemIcon>(ref _itemIconObject, "InventoryItemIcon", itemIconTransform);
				_itemIcon.setItemInfo(itemDataCode);
			}
			else
			{
				if(null != _itemIconObject && _itemIconObject.activeInHierarchy)
					_itemIconObject.SetActive(false);
			}
		}

		public void setItemInfo(InventoryItem inventoryItem)
		{
			if (inventoryItem != null)
			{
				_itemIcon = GUIObject.activate<InventoryItemIcon>(ref _itemIconObject, "InventoryItemIcon", itemIconTransform);
				_itemIcon.setItemInfo(inventoryItem, true);
			}
			else
			{
				if (null != _itemIconObject && _itemIconObject.activeInHierarchy)
					_itemIconObject.SetActive(false);
			}
		}
	}
}
