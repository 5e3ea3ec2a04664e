/*
 * Drives a popup for feeding spare supporter cards of one origin grade into that grade's compose
 * stack, and for summoning with stones once the stack is full. The selection lives in
 * _selectSupporter as the card items shown in the select grid. Each rebuild of the owned list
 * re-derives the virtual stack, the essence and gold needs and the button state from that
 * selection. Tapping an owned card opens ComposeRegisterPopup with totals that leave out that
 * card's current selection, and the popup reports back through the regist and revertEvolved
 * delegates wired in Awake. open must run first, since every other path reads the grade it sets.
 */
using UnityEngine;
using System.Collections.Generic;
using Pelteto;
using Pelteto.Protocol;

namespace Pelteto
{
	public class ComposePopup : MonoBehaviour
	{
		[System.Serializable]
		public struct GUIComposePopup
		{
			public UILabel title;
			public UIProgressBar stackProgress;
			public UILabel stackLabel;
			public UISprite cardIcon;
			public UISprite sortArrow;
			public UISprite paymentIcon;
			public UILabel paymentAmount;
			public UILabel stateLabel;
			
			public GUIMaterialInfo[] essenceInfo;
			public GUIMaterialInfo summonStone;

			public Animation composeEffect; 

			public GameObject bonusEffect;
			public TweenPosition bonusEffectPostion;
			public TweenAlpha bonusEffectAlpha;
			public UILabel bonusCount;
		}
		
		[System.Serializable]
		public struct GUIMaterialInfo
		{
			public UISprite icon;
			public UILabel amount;			
		}
		
		private const int ElementCount = 7;
		private const int MaterialItemType = 5;
		private const int NormalSummonStone = 201;
		
		[SerializeField] GUIComposePopup guiLinker;
		
		[SerializeField] GridController			haveSupporterGrid;
		[SerializeField] UIScrollView			haveSupporterScrollview;

		[SerializeField] GridController 		selectSupporterGrid;
		[SerializeField] UIScrollView			selectSupporterScrollview;
		
		[SerializeField] ComposeRegisterPopup 	composeRegisterPopup;

		/// <summary>
		/// Optional hook invoked after a successful compose or summon reply, so an outer screen can
		/// refresh; it is null-checked before each call.
		/// </summary>
		public System.Action updateCallBack;
		
		/// <summary>
		/// Origin grade chosen by open; it filters the owned cards and selects the compose
		/// template, stack and cap used everywhere else.
		/// </summary>
		private ItemGrade.Value 			_currentComposeGrade;
		/// <summary>
		/// Invalid means no role filter, so every role of the grade is listed.
		/// </summary>
		private RoleType.Value				_currentSortTab = RoleType.Value.Invalid;
		/// <summary>
		/// Sum of currentAmount over every selected item, kept by updateVirtualStack; it is added
		/// to the stored stack only for display and for auto-select limits.
		/// </summary>
		private int 						_virtualStack = 0;
		private bool						_ascendingSort = false;
		
		/// <summary>
		/// Holds the item components that sit in the select grid, so each entry's currentAmount is
		/// the selected count for that supporter.
		/// </summary>
		private List<ComposeCardItem> 		_selectSupporter = new List<ComposeCardItem>();
		/// <summary>
		/// Essence needed per element index, sized by ElementCount and indexed by casting
		/// ElementType to int; updateMaterial rebuilds it from the selection.
		/// </summary>
		private int[] 						_needEssenceAmount = new int[ElementCount];
	
		GameObject							_summonSupporterObject = null;
		DialogSummonSupporter				_dialogSummonSupporter;
		/// <summary>
		/// Gold needed for the current selection, recomputed by updateMaterial and shown on the
		/// compose button.
		/// </summary>
		int									_needGold = 0;
	
		/// <summary>
		/// Links the register popup's delegates before any open, so confirming or reverting in that
		/// popup comes back to registSupporter or revertEvolvedUpdateList here.
		/// </summary>
		private void Awake()
		{
			composeRegisterPopup.regist = registSupporter;
			composeRegisterPopup.revertEvolved = revertEvolvedUpdateList;
		}
		
		public void open(ItemGrade.Value grade)
		{
			// Clearing first means a reopened popup starts with nothing selected, so the totals
			// rebuilt below begin at zero.
			_selectSupporter.Clear();
			
			_currentComposeGrade = grade;
			gameObject.SetActive(true);
			guiLinker.cardIcon.spriteName = ContentHelper.Compose.getCardIconName(grade);
			
			// The title names the grade one above the opened grade, coloured with that higher
			// grade's colour.
			string gradeText = Colors.makeColorNGUIText(ItemGrade.getText(grade + 1), Colors.getGradeColor(grade + 1));
			guiLinker.title.text = string.Format(L10n.getText("txt_ui_compose_supportergrade"), gradeText);
			
			// Both lists are built before updateStack so the stack bar already includes the
			// freshly computed virtual stack.
			updateSortArrowUI();
			updateSelectSupporterList();
			updateHaveSupporterList();
			updateStack();
		}

		/// <summary>
		/// Rebuilds the owned-card grid from the account's supporters of the current grade and role
		/// tab, then refreshes everything derived from the selection, so it serves as the general
		/// refresh after any selection change.
		/// </summary>
		private void updateHaveSupporterList()
		{
			haveSupporterGrid.removeAllItem();
			
			Account acc = Account.instance;
			List<Supporter> sortList = acc.supporterValues;
			
			for (int i = 0; i < acc.supporterCount; ++i)
			{
				Supporter supporter = sortList[i];
				
				// Only cards whose origin grade matches the opened grade can feed this stack.
				if (supporter.npcTemplate.npcOriginGrade != _currentComposeGrade)
					continue;
				
				if ((RoleType.Value.Invalid == _currentSortTab) ||
				    (supporter.npcTemplate.roleType == _currentSortTab))
				{
					GameObject obj = haveSupporterGrid.addItem(false);
					
					ComposeCardItem item = obj.GetComponent<ComposeCardItem>();
					// The count shown is what remains after the current selection, e.g. 8 owned
					// with 3 selected shows 5.
					int selectAmount = selectSupporterAmount(supporter.supporterId);
					int cardCount = supporter.cardCount - selectAmount;
					item.setAvatarCard(supporter, cardCount);
					
					// The name is built so its string order follows the count: ascending pads it,
					// e.g. 5 gives "0005". Descending uses 32767 minus the count, e.g. 5 gives
					// "32762" and 9 gives "32758", so larger counts come first.
					if (_ascendingSort == true)
					{
						item.name = cardCount.ToString("D4");
					}
					else
					{
						item.name = (short.MaxValue - cardCount).ToString("D4");
					}
					
					item.callback = selectSupporter;
				}
			}
			
			haveSupporterGrid.reposition();
			haveSupporterScrollview.ResetPosition();
			
			// These run after the grid rebuild because they read _selectSupporter, and
			// updateButtonState relies on _needGold set by updateMaterial.
			updateVirtualStack();
			updateMaterial();
			updateButtonState();
		}
		
		/// <summary>
		/// Recreates every selected item in the select grid from the old items' supporter and
		/// amount.
		/// </summary>
		private void updateSelectSupporterList()
		{
			selectSupporterGrid.removeAllItem();
			
			List<ComposeCardItem> tempSelect = new List<ComposeCardItem>();
			for (int i = 0; i < _selectSupporter.Count; ++i)
			{
				ComposeCardItem originItem = _selectSupporter[i];
				
				GameObject obj = selectSupporterGrid.addItem(false);				
				ComposeCardItem item = obj.GetComponent<ComposeCardItem>();
				item.setAvatarCard(originItem.supporter, originItem.currentAmount);
				item.name = (short.MaxValue - originItem.currentAmount).ToString("D4");
				item.callback = removeSupporter;
					
				tempSelect.Add(item);
			}
			_selectSupporter.Clear();
			// The list is swapped to the newly created items so later lookups and amounts refer to
			// the objects now in the grid.
			_selectSupporter = tempSelect;
			
			selectSupporterGrid.reposition();
			selectSupporterScrollview.ResetPosition();
		}

		/// <summary>
		/// Shows the stored stack plus the virtual stack against the grade's cap, e.g. 12 stored
		/// plus 3 selected with cap 20 gives "15/20" and a bar of 0.75.
		/// </summary>
		private void updateStack()
		{
			int haveStack = Account.instance.getComposeStack(_currentComposeGrade);
			int maxStack = ContentHelper.Compose.getGradeMaxStack(_currentComposeGrade);
			int currentStack = haveStack + _virtualStack;
			
			float amount = 0;
			// With nothing stacked or selected the bar stays at zero without dividing.
			if (currentStack > 0)
				amount = (float)currentStack / (float)maxStack;
			
			guiLinker.stackLabel.text = string.Format("{0}/{1}", currentStack, maxStack);
			guiLinker.stackProgress.value = amount;
		}
		
		/// <summary>
		/// Recomputes gold and per-element essence for the whole selection and shows each need
		/// against what the inventory holds.
		/// </summary>
		private void updateMaterial()
		{
			Account acc = Account.instance;
			SupporterComposeTemplate composeTemp = SupporterComposeTable.instance.getTemplate(_currentComposeGrade); 
			
			_needGold = 0;
			for (int i = 0; i < _needEssenceAmount.Length; ++i)
				_needEssenceAmount[i] = 0;
			
			for (int i = 0; i < _selectSupporter.Count; ++i)
			{
				ElementType element = _selectSupporter[i].supporter.npcTemplate.elementType;
				
				// Each selected card costs the template's essence in its own element, e.g. 3 cards
				// of element 2 with needEssence 10 add 30 to index 2.
				_needEssenceAmount[(int)element] += _selectSupporter[i].currentAmount * composeTemp.needEssence;
				_needGold += _selectSupporter[i].currentAmount * composeTemp.needGold;
			}
				
			for(int i = 0; i < ElementCount; ++i)
			{
				DataCode.Value code = ConsumableItemCode.getDataCode(MaterialItemType, i);
				
				guiLinker.essenceInfo[i].icon.spriteName = ContentHelper.Essence.getEssenceIconName((ElementType)i);
				guiLinker.essenceInfo[i].amount.text = string.Format("{0}/{1}", L10n.toIntString(_needEssenceAmount[i]), L10n.toIntString(acc.inventory.getConsumeItemAmount(code)));
			}
			
			int needSummonStone = 0;
			// Stones are counted as needed only when the stored stack, not counting the selection,
			// has reached the cap, the same test that switches the button to summon.
			if (Account.instance.getComposeStack(_currentComposeGrade) >= ContentHelper.Compose.getGradeMaxStack(_currentComposeGrade))
				needSummonStone = composeTemp.needStone;
			
			DataCode.Value dataCode = ConsumableItemCode.getDataCode(MaterialItemType, NormalSummonStone);
			int totalSummonStoneAmount = acc.inventory.getItemAmount(dataCode);
			guiLinker.summonStone.amount.text = string.Format("{0}/{1}", L10n.toIntString(needSummonStone), L10n.toIntString(totalSummonStoneAmount));
		}
		
		/// <summary>
		/// Selecting the tab already active returns early and skips a full rebuild.
		/// </summary>
		private void changeSortTab(RoleType.Value sortTab)
		{
			if (_currentSortTab == sortTab)
				return;
			
			_currentSortTab = sortTab;
			updateHaveSupporterList();
		}
		
		/// <summary>
		/// Opens the register popup for a tapped owned card. The totals passed in leave out that
		/// supporter's current selection, because the popup adds its own selected amount back. For
		/// example, with stack 10, virtual 5 of which 2 are this card's, it passes 13 and a
		/// selected amount of 2.
		/// </summary>
		private void selectSupporter(Supporter supporter)
		{
			//선택/보유 카드 총 개수
			int haveStack = 0;
			
			NpcTemplate temp = NpcTable.instance.getTemplate(supporter.dataCode);
			if (temp != null)
			{
				ItemGrade.Value grade = temp.npcOriginGrade;
				haveStack = Account.instance.getComposeStack(grade);
			}

			SupporterComposeTemplate composeTemp = SupporterComposeTable.instance.getTemplate(_currentComposeGrade); 
			ElementType element = supporter.npcTemplate.elementType;
			
			int virtualStack = _virtualStack;
			int essenceAmount = _needEssenceAmount[(int)element];
			int gold = _needGold;
			
			ComposeCardItem selectItem = findSelectSupporter(supporter.supporterId);
			int selectAmount = 0;
			
			if (selectItem != null)
			{
				virtualStack -= selectItem.currentAmount;
				essenceAmount -= selectItem.currentAmount * composeTemp.needEssence;
				gold -= selectItem.currentAmount * composeTemp.needGold;
				selectAmount = selectItem.currentAmount;
			}

			composeRegisterPopup.open(supporter.dataCode, haveStack + virtualStack, essenceAmount, gold, selectAmount);
		}
		
		/// <summary>
		/// Drops the selection for this supporter and rebuilds both grids; the owned list then
		/// shows those cards as available again.
		/// </summary>
		private void removeSupporter(Supporter supporter)
		{
			ComposeCardItem item = findSelectSupporter(supporter.supporterId);
			
			if (item != null)
			{
				_selectSupporter.Remove(item);
				
				updateSelectSupporterList();
				updateHaveSupporterList();
			}
		}
		
		/// <summary>
		/// Adds a new selected item or overwrites an existing one with the given amount. An amount
		/// of zero or less then removes the item through removeSupporter, and the final owned-list
		/// rebuild refreshes stack and costs.
		/// </summary>
		private void registSupporter(Supporter supporter, int amount)
		{
			ComposeCardItem item = findSelectSupporter(supporter.supporterId);
			
			if (null == item)
			{
				GameObject obj = selectSupporterGrid.addItem(false);				
				ComposeCardItem newitem = obj.GetComponent<ComposeCardItem>();
				newitem.setAvatarCard(supporter, amount);
				newitem.name = (short.MaxValue - amount).ToString("D4");
				newitem.callback = removeSupporter;
				
				_selectSupporter.Add(newitem);
			}
			else
			{
				item.setAvatarCard(supporter, amount);
				item.name = (short.MaxValue - amount).ToString("D4");
			}
			
			if (amount <= 0)
				removeSupporter(supporter);
			
			selectSupporterGrid.reposition();
			selectSupporterScrollview.ResetPosition();
			updateHaveSupporterList();
		}

		/// <summary>
		/// Linear search matching each item's supporterGroup against the given code; callers pass a
		/// supporterId, and null means that supporter is not selected.
		/// </summary>
		private ComposeCardItem findSelectSupporter(int groupCode)
		{
			for (int i = 0; i < _selectSupporter.Count; ++i)
			{
				if (_selectSupporter[i].supporterGroup == groupCode)
					return _selectSupporter[i];
			}
				
			return null;
		}
		
		/// <summary>
		/// Returns zero for an unselected supporter, so the owned list can subtract it without a
		/// null check.
		/// </summary>
		private int selectSupporterAmount(int groupCode)
		{
			ComposeCardItem item = findSelectSupporter(groupCode);
			if (item != null)
				return item.currentAmount;
			
			return 0;
		}
		
		private void updateVirtualStack()
		{
			int virtualStack = 0;
			for (int i = 0; i < _selectSupporter.Count; ++i)
			{
				virtualStack += _selectSupporter[i].currentAmount;
			}
		
			_virtualStack = virtualStack;
			
			updateStack();
		}
		
		/// <summary>
		/// A vertically flipped arrow marks ascending order.
		/// </summary>
		private void updateSortArrowUI()
		{
			guiLinker.sortArrow.flip = _ascendingSort ? UIBasicSprite.Flip.Vertically : UIBasicSprite.Flip.Nothing;
		}
		
		
		/// <summary>
		/// The mode comes from the stored stack alone, so a selection that would fill the stack
		/// still shows compose until the server reports the new stack.
		/// </summary>
		private void updateButtonState()
		{
			int composeStack = Account.instance.getComposeStack(_currentComposeGrade);
			
			if (composeStack >= ContentHelper.Compose.getGradeMaxStack(_currentComposeGrade))
				updateSummonButton();
			else 
				updateComposeButton();
		}

		private void updateComposeButton()
		{
			guiLinker.paymentIcon.spriteName = ContentHelper.Compose.getPaymentIcon(false);
			
			SupporterComposeTemplate composeTemp = SupporterComposeTable.instance.getTemplate(_currentComposeGrade); 
			guiLinker.paymentAmount.text = L10n.toIntString(_needGold);
				
			guiLinker.stateLabel.text = L10n.getText("txt_ui_compose");
		}
		
		private void updateSummonButton()
		{
			guiLinker.paymentIcon.spriteName = ContentHelper.Compose.getPaymentIcon(true);
			
			SupporterComposeTemplate composeTemp = SupporterComposeTable.instance.getTemplate(_currentComposeGrade); 
			guiLinker.paymentAmount.text = L10n.toIntString(composeTemp.needStone);
			
			guiLinker.stateLabel.text = L10n.getText("txt_ui_summon");
		}
		
		/// <summary>
		/// Creates the summon result dialog on first use, reusing _summonSupporterObject
		/// afterwards, and shows the supporter the server returned.
		/// </summary>
		private void showSummonSupporter(DataCode.Value supporterCode)
		{
			_dialogSummonSupporter = GUIObject.activate<DialogSummonSupporter>(ref _summonSupporterObject, "SummonSupporter", transform);
			_dialogSummonSupporter.update(supporterCode, false, false, false);
		}
		
		private void revertEvolvedUpdateList(Supporter supporter)
		{
			removeSupporter(supporter);
			updateHaveSupporterList();
		}
		
		#region Sort
		/// <summary>
		/// Orders by card count descending and then by supporterId descending, so auto-select meets
		/// the largest piles first in a fixed order.
		/// </summary>
		private int sortSupporter(Supporter lhs, Supporter rhs)
		{
			if (lhs.cardCount > rhs.cardCount)
				return -1;
			if (lhs.cardCount < rhs.cardCount)
				return 1;
			
			if (lhs.supporterId > rhs.supporterId)
				return -1;
			if (lhs.supporterId < rhs.supporterId)
				return 1;
				
			return 0;
		}
		#endregion
		
		/// <summary>
		/// Shows or hides the bonus effect, and when shown restarts both tweens from their start so
		/// each compose replays them.
		/// </summary>
		void playEffect(bool play)
		{
			guiLinker.bonusEffect.SetActive(play);
				
			if (play)
			{
				guiLinker.bonusEffectPostion.ResetToBeginning();
				guiLinker.bonusEffectPostion.PlayForward();
				
				guiLinker.bonusEffectAlpha.ResetToBeginning();
				guiLinker.bonusEffectAlpha.PlayForward();
			}
		}
		
		#region Event
		/// <summary>
		/// With a full stack this summons: it checks the stone count, asks the server and refreshes
		/// on reply. Otherwise it needs at least one selected card, checks essence and gold, sends
		/// the selection and then applies the server's new stack and gold locally.
		/// </summary>
		public void gevCompose()
		{
			SupporterComposeTemplate temp = SupporterComposeTable.instance.getTemplate(_currentComposeGrade);
			
			int composeStack = Account.instance.getComposeStack(_currentComposeGrade);
			if (composeStack >= ContentHelper.Compose.getGradeMaxStack(_currentComposeGrade))
			{
				DataCode.Value stoneCode = ConsumableItemCode.getDataCode(MaterialItemType, NormalSummonStone);
				int itemCount = Account.instance.inventory.getItemAmount(stoneCode);
				
				if (itemCount < temp.needStone)	//소환석 부족
				{
					CommonMessageBox.instance.showOk(L10n.getText("txt_ui_compose_not_enough_summonstone"), null);
					return;
				}
				
				// On reply the stack and material views refresh, showing the stone use and reset
				// stack, before the result dialog appears.
				ContentManager.instance.reqSupporterCompose(_currentComposeGrade, delegate(DataCode.Value dataCode)
				{
					updateStack();
					updateMaterial();
					
					showSummonSupporter(dataCode);
					if(updateCallBack != null)
						updateCallBack();
				});
				return;
			}
			
			if (_selectSupporter.Count <= 0)
				return;
			
			for (int i = 0; i < ElementCount; ++i)
			{
				DataCode.Value material = ConsumableItemCode.getDataCode(MaterialItemType, i);
				
				//정령석 부족
				if (_needEssenceAmount[i] > Account.instance.inventory.getConsumeItemAmount(material))
				{
					CommonMessageBox.instance.showOk(L10n.getText("txt_ui_myth_cant_material_shortage"), null);
					return;
				}
				
				//골드 부족
				if (_needGold > (long)Account.instance.gold)
				{
					CommonMessageBox.instance.showOk(L10n.getText("txt_msg_not_enough_gold"), null);
					return;
				}
			}
			
			// Local card counts and essence are reduced here from the selection, while stack and
			// gold come from the server's result values.
			MonoSingleton<ContentManager>.instance.reqCompose(_currentComposeGrade, _selectSupporter, delegate(Pelteto.Protocol.ComposeResult value)  
			{
				Account.instance.setComposeStack(_currentComposeGrade, value.point);
				MonoSingleton<ContentManager>.instance.setGoldwithUIEffect((uint)value.gold);
				
				guiLinker.composeEffect.Play();
				// The bonus effect plays only when the reply reports a positive compose event
				// count.
				playEffect(value.compose_event > 0);
				guiLinker.bonusCount.text = string.Format(L10n.getText("txt_ui_compose_luckeffect"), value.compose_event);
				
				for(int i = 0; i < _selectSupporter.Count; ++i)
				{
					_selectSupporter[i].supporter.decreaseCardCount(_selectSupporter[i].currentAmount);
					
					//정령석 소모량
					DataCode.Value essence = ConsumableItemCode.getDataCode(MaterialItemType, (int)_selectSupporter[i].supporter.npcTemplate.elementType);
					int essenceAmount = temp.needEssence * _selectSupporter[i].currentAmount;
					Account.instance.inventory.decreaseAmount(essence, essenceAmount); 
				}
				
				// The selection is cleared before the rebuilds so the owned counts no longer
				// subtract it and the select grid comes back empty.
				_selectSupporter.Clear();
				updateHaveSupporterList();
				updateSelectSupporterList();
				
				if(updateCallBack != null)
					updateCallBack();
			});
		}

		public void gevClose()
		{
			gameObject.SetActive(false);
		}
		
		public void gevSortNone()
		{
			changeSortTab(RoleType.Value.Invalid);
		}

		public void gevSortTanker()
		{
			changeSortTab(RoleType.Value.tanker);
		}
		
		public void gevSortDealer()
		{
			changeSortTab(RoleType.Value.dealer);
		}
		
		public void gevSortSupporter()
		{
			changeSortTab(RoleType.Value.supporter);
		}
		
		/// <summary>
		/// Flips the order and rebuilds the owned list, since the order is stored in each item's
		/// name.
		/// </summary>
		public void gevSortCardAmount()
		{
			_ascendingSort = !_ascendingSort;
			
			updateSortArrowUI();
			updateHaveSupporterList();
		}
		
		/// <summary>
		/// Greedily fills the selection: for each grade-matching supporter, largest pile first, it
		/// takes the largest count that keeps stack, gold and essence within limits. For example,
		/// with cap 20, stored 15 and nothing selected, a pile of 8 tries 8 down to 6 and registers
		/// 5. Each registSupporter rebuilds the lists, which raises _virtualStack, _needGold and
		/// _needEssenceAmount before the next supporter is checked.
		/// </summary>
		public void gevAutoSelect()
		{

			Account acc = Account.instance;
			List<Supporter> sortedSupporters = new List<Supporter>();
			for (int i = 0; i < acc.supporterValues.Count; ++i)
			{
				if (acc.supporterValues[i].npcTemplate.npcOriginGrade == _currentComposeGrade)
					sortedSupporters.Add(acc.supporterValues[i]);
			}
			
			sortedSupporters.Sort(sortSupporter);
			
			SupporterComposeTemplate composeTemp = SupporterComposeTable.instance.getTemplate(_currentComposeGrade); 
			
			for (int j = 0; j < sortedSupporters.Count; ++j)
			{
				for (int i = sortedSupporters[j].cardCount; i > 0; --i)
				{
					//보유 + 선택 + 새로 선택하는 카드 <= 해당 등급의 최대 보유수량
					if (acc.getComposeStack(_currentComposeGrade) + _virtualStack + i > ContentHelper.Compose.getGradeMaxStack(_currentComposeGrade))
						continue;
					
					//골드 < 필요 + 선택(골드 * 개수) + 새로 선택(골드 * 개수)	
					if (_needGold + (i * composeTemp.needGold) > (long)acc.gold)
						continue;
					
					int element = (int)sortedSupporters[j].npcTemplate.elementType;
					DataCode.Value dataCode = ConsumableItemCode.getDataCode(MaterialItemType, element);
					
					if (_needEssenceAmount[element] + (i * composeTemp.needEssence) <= acc.inventory.getConsumeItemAmount(dataCode))
					{
						registSupporter(sortedSupporters[j], i);
						break;
					}
				}
			}
		}
		#endregion
	}
}
