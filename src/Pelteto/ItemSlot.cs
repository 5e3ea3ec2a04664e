/*
 * Pairs a scene object with the inventory item data it represents.
 */
using UnityEngine;

namespace Pelteto
{
	public class ItemSlot
	{
		public GameObject rootObject;

		public InventoryItem itemInfo;
	}
}
