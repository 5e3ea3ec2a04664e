/*
 * Lets the player toggle two auto-equip rules, locking equipment slots and locking inventory
 * items. open shows the popup and takes the caller's rule dictionary, then sets both toggles from
 * it. Every toggle handler writes the toggle value back into that same dictionary and saves it
 * through Settings.setAutoEquipRules.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pelteto
{
	public class AutoEquipRulesPopup : MonoBehaviour
	{
		[SerializeField]
		private UIToggle _lockEquipmentSlot;
		[SerializeField]
		private UIToggle _lockInventoryItem;

		private event System.Action _eventCallBack = delegate() { };

		private Dictionary<AutoEquipRules, bool> _autoEquipRules;

		/// <summary>
		/// rules must contain both the LockEquipmentSlot and LockInventoryItem keys, or the indexer
		/// reads throw. The dictionary is kept by reference, so the caller sees every change.
		/// </summary>
		public void open(Dictionary<AutoEquipRules, bool> rules, System.Action callback)
		{
			this.gameObject.SetActive(true);
			_autoEquipRules = rules;
			_eventCallBack = callback;

			_lockEquipmentSlot.Set(_autoEquipRules[AutoEquipRules.LockEquipmentSlot],true);
			_lockInventoryItem.Set(_autoEquipRules[AutoEquipRules.LockInventoryItem],true);
		}

		public void gevToggleLockEquipmentSlot()
		{
			_autoEquipRules[AutoEquipRules.LockEquipmentSlot] = _lockEquipmentSlot.value;
			Settings.setAutoEquipRules(_autoEquipRules);
		}

		public void gevToggleLockInventoryItem()
		{
			_autoEquipRules[AutoEquipRules.LockInventoryItem] = _lockInventoryItem.value;
			Settings.setAutoEquipRules(_autoEquipRules);
		}

		public void gevResetAutoEquipRules()
		{
			// Both toggles are cleared first, so the values written to the dictionary and saved
			// afterwards are both false.
			_lockEquipmentSlot.Set(false, true);
			_lockInventoryItem.Set(false, true);

			_autoEquipRules[AutoEquipRules.LockEquipmentSlot] = _lockEquipmentSlot.value;
			_autoEquipRules[AutoEquipRules.LockInventoryItem] = _lockInventoryItem.value;
			Settings.setAutoEquipRules(_autoEquipRules);
		}
	}
}
