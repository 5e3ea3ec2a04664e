using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
	/// <summary>
	/// Exp potion popup of the inventory: one row (ExpPotionItem) for each exp potion of the bag. Each row asks the popup,
	/// through these delegates, for the count chosen over all rows and the exp that choice adds. The chosen potions are
	/// used on the shown avatar, a request a row, and their results merged into one (ExpPotionResult.addResult).
	/// </summary>
	public class DialogExpPotion : MonoBehaviour
	{
		public delegate int dGetCurPotionCount();
		public delegate uint dGetVirtualExp();

		[SerializeField] private GameObject prefabPotionItem;
		[SerializeField] private UIGrid grid;
		[SerializeField] private UILabel countLabel;
		[SerializeField] private UILabel expLabel;

		private readonly List<PotionSlot> _slots = new List<PotionSlot>();
		private AvatarBase _avatar;
		private Action _onUsed;

		public void open(AvatarBase avatar, Action onUsed)
		{
			_avatar = avatar;
			_onUsed = onUsed;
			for (int i = 0; i < _slots.Count; ++i)
			{
				Destroy(_slots[i].potionObject);
			}
			_slots.Clear();

			InventoryItem[] items = Singleton<Account>.instance.inventory.getItems();
			for (int i = 0; i < items.Length; ++i)
			{
				ConsumableItem item = items[i] as ConsumableItem;
				if (item == null || item.itemTemplate.itemType != ConsumableItemType.Value.EXP)
				{
					continue;
				}
				PotionSlot slot = new PotionSlot();
				slot.potionObject = NGUITools.AddChild(grid.gameObject, prefabPotionItem);
				slot.potionItem = slot.potionObject.GetComponent<ExpPotionItem>();
				slot.potionItem.eventGUIUpdate += updateGUI;
				slot.potionItem.setTotalPostionCount(getCurPotionCount);
				slot.potionItem.setdVirtualExp(getVirtualExp);
				slot.potionItem.setAvatar(avatar);
				slot.potionItem.itemSetting(item);
				_slots.Add(slot);
			}
			grid.Reposition();
			updateGUI();
		}

		private int getCurPotionCount()
		{
			int count = 0;
			for (int i = 0; i < _slots.Count; ++i)
			{
				count += _slots[i].potionItem.SelectAmount;
			}
			return count;
		}

		private uint getVirtualExp()
		{
			uint exp = 0;
			for (int i = 0; i < _slots.Count; ++i)
			{
				exp += _slots[i].potionItem.ExpValue;
			}
			return exp;
		}

		private void updateGUI()
		{
			countLabel.text = string.Format("{0} / {1}", getCurPotionCount(), PropertyTable.maxExpPotionAmount);
			expLabel.text = string.Format("{0} + {1:N0}", L10n.getText("txt_ui_exp_gain"), getVirtualExp());
		}

		public void gevUse()
		{
			List<ExpPotionItem> chosen = new List<ExpPotionItem>();
			for (int i = 0; i < _slots.Count; ++i)
			{
				if (_slots[i].potionItem.SelectAmount > 0)
				{
					chosen.Add(_slots[i].potionItem);
				}
			}
			if (chosen.Count > 0)
			{
				useNext(chosen, 0, new Protocol.ExpPotionResult());
			}
		}

		/// <summary>
		/// Uses the chosen count of one row; each answer is applied to the account (the avatar's exp, the bag) as it comes.
		/// </summary>
		private void useNext(List<ExpPotionItem> chosen, int index, Protocol.ExpPotionResult total)
		{
			if (index == chosen.Count)
			{
				open(_avatar, _onUsed);
				if (_onUsed != null)
				{
					_onUsed();
				}
				MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText("txt_msg_exppotion_result"), total.addExp, _avatar.currentLevel), null);
				return;
			}

			Account account = Singleton<Account>.instance;
			Supporter supporter = _avatar as Supporter;
			MonoSingleton<SessionManager>.instance.useExpPotion(account.id, _avatar.id, supporter == null ? 0 : supporter.supporterId, chosen[index].ItemID, chosen[index].SelectAmount, (resultCode, value, retry) =>
			{
				if (!SessionManager.isOK(resultCode))
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(resultCode, retry);
					return;
				}
				Protocol.ItemUseResult use = value.useList[0];
				InventoryItem item = account.inventory.getItemByItemId(use.uid);
				if (item != null && item.use(use.use) && item.amount <= 0)
				{
					account.inventory.removeItem(item);
				}
				_avatar.setExp((ulong)value.resultExp);
				total.addResult(value);
				useNext(chosen, index + 1, total);
			});
		}

		public void gevClose()
		{
			for (int i = 0; i < _slots.Count; ++i)
			{
				_slots[i].potionItem.resetGUI();
			}
			gameObject.SetActive(false);
		}
	}
}
