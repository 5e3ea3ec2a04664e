/*
 * Lists the prefix scrolls in the inventory and handles selling, attaching and choosing scrolls
 * for a rank-up. Opening fetches the list from the server when the inventory is dirty and the game
 * is online. A coroutine then rebuilds the grid: it filters by grade, sorts, adds one placeholder
 * per capacity slot and hooks up the click, attach and sell handlers. In Sell mode a slot can be
 * attached or sold. In RankUp mode clicks put scrolls into the dialog's rank-up field; the first
 * pick limits choices to its grade, and Legend scrolls are never selectable. Selections are
 * _scrollList positions, so a rebuild in RankUp mode clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
	public class PrefixRankUp : MonoBehaviour
	{
		/// <summary>
		/// Ties one grid item to its scroll data; its position in _scrollList is the index that
		/// clicks, selections and the rank-up field all use.
		/// </summary>
		private class ScrollSlot
		{
			public GameObject gameObject { get; private set; }

			public PrefixItemSlot prefixItemSlot { get; set; }
			public PrefixData prefixData { get; set; }
			public int itemOid { get; set; }
		}

		[SerializeField]
		private UIScrollView scrollView;
		[SerializeField]
		private GridController gridController;
		[SerializeField]
		private GridController emptyGridController;
		[SerializeField]
		private UIDragScrollView scrollViewDragger;
		[SerializeField]
		private GameObject filterPopup;
		[SerializeField]
		private UILabel filterLabel;
		[SerializeField]
		private UILabel itemCount;
		[SerializeField]
		private UILabel emptyItemLabel;
		[SerializeField]
		private UIButton openRankUpButton;

		[SerializeField]
		private string enableButtonSprite;
		[SerializeField]
		private string disableButtonSpirte;

		private PrefixData.Grade _filterGrade;
		private DialogEquipment _dialogEquipment;
		private PrefixRankUpField _prefixRankUpField;
		/// <summary>
		/// Set by attachScroll when a scroll is picked for attaching outside RankUp mode.
		/// </summary>
		public PrefixData _selectAttachdata { get; private set; }
		private PrefixListSelectMode _selectMode;
		private List<ScrollSlot> _scrollList = new List<ScrollSlot>();
		/// <summary>
		/// Holds _scrollList positions, not item ids, in the order they were picked.
		/// </summary>
		private List<int> _selectedPrefixes = new List<int>();
		private Coroutine _updatePrefixListCoroutine;
		/// <summary>
		/// The next _scrollList position that tutorialAddPrefixScroll selects; it only ever
		/// increases.
		/// </summary>
		private int tutorialCompositeIndex = 0;

		private bool isPlayingTutorial { get { return TutorialManager.hasInstance() && TutorialManager.instance.isPlaying(Pelteto.Protocol.TutorialCategory.prefixComposite); } }

		public void openPrefixInventory()
		{
			getPrefixInventoryData();
		}

		public void refreshPrefixInventory()
		{
			// Selections are cleared before the rebuild because the old positions would point at
			// new slots.
			_selectedPrefixes.Clear();
			_selectMode = PrefixListSelectMode.RankUp;

			initInventory();
		}

		public void closeRankUpField()
		{
			_selectMode = PrefixListSelectMode.Sell;
			releaseAllGrades();
		}

		public void removeSelectedScroll(int index)
		{
			removePrefixScroll(index);
		}

		public void setDialogEquipment(DialogEquipment dialogEquipment)
		{
			_dialogEquipment = dialogEquipment;
		}
		
		/// <summary>
		/// Selects scrolls in list order and moves the view along with them. For example, with 5
		/// scrolls the first call adds position 0 and sets the vertical drag amount to (0 + 2) / 5
		/// = 0.4.
		/// </summary>
		public void tutorialAddPrefixScroll()
		{
			if (isPlayingTutorial)
			{
				addPrefixScroll(tutorialCompositeIndex);

				float amount = (float)(tutorialCompositeIndex + 2) / (float)_scrollList.Count;
				scrollView.SetDragAmount(0, amount);
				tutorialCompositeIndex++;
			}
		}

		private void initInventory()
		{
			if (!gameObject.activeInHierarchy) return;

			Account.instance.prefixInventory.updateNewItems();

			updateInventory();
		}

		public void showSellResult(PrefixSellResult result)
		{
			// The sold scroll is looked up by id before it is removed, so its price can be
			// credited as gold; if none is found, only the removal happens.
			PrefixData sold = Array.Find(Account.instance.prefixInventory.getScrollsData(), data => data.itemId == (PrefixId)result.uid);
			if (sold != null)
			{
				ContentManager.instance.pushGameConfig(ConsumableItemType.Gold, sold.getPrefixPrice);
			}
			Account.instance.prefixInventory.removeScroll((PrefixId)result.uid);
			initInventory();
		}

		private void getPrefixInventoryData()
		{
			// A dirty inventory is reloaded from the server with initInventory as the callback, or
			// reinitialised locally when offline; a clean one only rebuilds the view.
			if (Account.instance.prefixInventory.isDirty)
			{
				if (GameManager.instance.isOnline)
				{
					ContentManager.instance.reqGetPrefixScrollList(initInventory);
				}
				else
				{
					initInventory();
				}
			}
			else
			{
				updateInventory();
			}
		}

		public void updateInventory(bool update = true)
		{
			if (!gameObject.activeSelf) return;

			filterLabel.text = Colors.makeColorNGUIText(PrefixData.getText(_filterGrade), Colors.getPrefixGradeColor(_filterGrade));
			filterPopup.SetActive(false);

			// Stopping a running rebuild first keeps two coroutines from adding items to the same
			// grids.
			if (_updatePrefixListCoroutine != null)
			{
				StopCoroutine(_updatePrefixListCoroutine);
				_updatePrefixListCoroutine = null;
			}
			_updatePrefixListCoroutine = StartCoroutine(updatePrefixList());

			_dialogEquipment.updateCharacterSlot();
		}

		private IEnumerator updatePrefixList()
		{
			gridController.removeAllItem();
			emptyGridController.removeAllItem();
			yield return null;

			_scrollList.Clear();

			PrefixInventory prefixInventory = Account.instance.prefixInventory;

			PrefixData[] scrollData = null;
			if (isPlayingTutorial)
			{
				scrollData = getPrefixesForTutorial();
			}
			else
			{
				scrollData = prefixInventory.getScrollsData();
			}
			for (int loop = 0, count = scrollData.Length; loop < count; loop++)
			{
				PrefixData data = scrollData[loop];

				// Invalid means no filter, so every grade passes.
				if (_filterGrade == PrefixData.Grade.Invalid || data.prefixGrade == _filterGrade)
				{
					ScrollSlot scrollSlot = new ScrollSlot();
					scrollSlot.prefixData = data;
					
					_scrollList.Add(scrollSlot);
				}
				
				// isNew is refreshed for every scroll, including those the filter hides.
				data.isNew = prefixInventory.isNewItemKey(data.itemId);
			}

			_scrollList.Sort(sortScrolls);

			scrollViewDragger.scrollView = scrollView;

			int itemMaxCount = prefixInventory.getPossiblePrefixAmount();
			// The count uses all scrolls, not the filtered list, so 12 scrolls with 3 shown still
			// reads 12/max.
			itemCount.text = string.Format("{0}/{1}", scrollData.Length, itemMaxCount);

			// There is one empty placeholder per capacity slot, and the item grid is moved onto
			// the same position so items sit over the placeholders.
			for (int loop = 0; loop < itemMaxCount; loop++)
			{
				emptyGridController.addItem(false);
			}
			emptyGridController.reposition();

			gridController.transform.localPosition = emptyGridController.transform.localPosition;
			if (_scrollList != null && 0 < _scrollList.Count)
			{
				createItems();
				emptyItemLabel.text = string.Empty;
			}
			else
			{
				emptyItemLabel.text = L10n.getText("txt_ui_inventory_no_prefix");
			}
			
			scrollView.ResetPosition();

			SaveScrollAmount saveScrollAmount = this.scrollView.GetComponent<SaveScrollAmount>();
			if(null != saveScrollAmount)
			{
				saveScrollAmount.applySavedScrollAmount(true);
			}

			// In RankUp mode the rebuild drops the old selections and blocks Legend scrolls again.
			if (_selectMode == PrefixListSelectMode.RankUp)
			{
				blockLastGradeScrolls();
			}

			lockOpenMenuBtn(_selectMode == PrefixListSelectMode.RankUp);
		}

		private void createItems()
		{
			for (int loop = 0, count = _scrollList.Count; loop < count; loop++)
			{
				GameObject item = gridController.addItem(false);
				item.name = item.name + '_' + loop;
				GridItemClick itemClickEvents = item.GetComponent<GridItemClick>();
				// eventItemClick uses the index that the click sends as a _scrollList position.
				itemClickEvents.eventClicked += new GridItemClick.CallbackDelegate(eventItemClick);

				_scrollList[loop].prefixItemSlot = item.GetComponent<PrefixItemSlot>();
				_scrollList[loop].prefixItemSlot.updateData(_scrollList[loop].prefixData);
				_scrollList[loop].prefixItemSlot.eventAttach += new PrefixItemSlot.CallbackDelegate(attachScroll);
				_scrollList[loop].prefixItemSlot.eventSell += sellScroll;
			}

			gridController.reposition();
		}

		private void eventItemClick(int index)
		{
			// Clicks only toggle selection in RankUp mode, and only on slots that are still
			// activated.
			if (_selectMode != PrefixListSelectMode.RankUp) return;

			if (_scrollList[index].prefixItemSlot.isActivated == false) return;

			if (_selectedPrefixes.Contains(index))
			{
				removePrefixScroll(index);
			}
			else
			{
				addPrefixScroll(index);
			}
		}

		private void removePrefixScroll(int index)
		{
			_scrollList[index].prefixItemSlot.selectScroll(false);
			_selectedPrefixes.Remove(index);

			// When the last pick is removed, every non-Legend grade is offered again and the open
			// button is locked.
			if (_selectedPrefixes.Count == 0)
			{
				blockLastGradeScrolls();
			}

			_prefixRankUpField.removeItem(index);
		}

		private void addPrefixScroll(int index)
		{
			// The first pick sets the grade lock; for example, picking a Normal scroll leaves only
			// Normal scrolls activated. This runs even if the field turns out to be full.
			if (_selectedPrefixes.Count == 0)
			{
				blockOtherGradeScrolls(_scrollList[index].prefixData.prefixGrade);
			}

			// -1 from getEmptyIndex means there is no free place, so the scroll is not selected.
			if (-1 == _prefixRankUpField.getEmptyIndex()) return;

			_scrollList[index].prefixItemSlot.selectScroll(true);
			_selectedPrefixes.Add(index);

			_prefixRankUpField.setItem(index, _scrollList[index].prefixData);
		}

		private void deselectAllPrefixes()
		{
			for (int loop = 0, count = _scrollList.Count; loop < count; loop++)
			{
				_scrollList[loop].prefixItemSlot.selectScroll(false);
			}

			// Each selected position is also removed from the rank-up field before the list is
			// cleared.
			for (int loop = 0, count = _selectedPrefixes.Count; loop < count; loop++)
			{
				_prefixRankUpField.removeItem(_selectedPrefixes[loop]);
			}
			_selectedPrefixes.Clear();
		}

		private void blockOtherGradeScrolls(PrefixData.Grade grade)
		{
			for (int loop = 0, count = _scrollList.Count; loop < count; loop++)
			{
				ScrollSlot scrollSlot = _scrollList[loop];

				// Legend scrolls stay blocked even when Legend is the picked grade.
				if (scrollSlot.prefixData.prefixGrade == grade && scrollSlot.prefixData.prefixGrade != PrefixData.Grade.Legend)
				{
					scrollSlot.prefixItemSlot.activateScroll(true);
				}
				else
				{
					scrollSlot.prefixItemSlot.activateScroll(false);
				}
			}
		}

		private void blockLastGradeScrolls()
		{
			// Deselecting first empties the field before the grades are reopened.
			deselectAllPrefixes();
			
			for (int loop = 0, count = _scrollList.Count; loop < count; loop++)
			{
				if (_scrollList[loop].prefixData.prefixGrade == PrefixData.Grade.Legend)
				{
					_scrollList[loop].prefixItemSlot.activateScroll(false);
				}
				else
				{
					_scrollList[loop].prefixItemSlot.activateScroll(true);
				}
			}

			lockOpenMenuBtn(true);
		}

		/// <summary>
		/// Used when entering Sell mode or changing the filter: it clears selections, enables every
		/// slot and unlocks the open button.
		/// </summary>
		private void releaseAllGrades()
		{
			deselectAllPrefixes();
			for (int loop = 0, count = _scrollList.Count; loop < count; loop++)
			{
				_scrollList[loop].prefixItemSlot.activateScroll(true);
			}

			lockOpenMenuBtn(false);
		}

		private void sellScroll(PrefixData prefixData)
		{
			// The server is only asked after the player confirms; the message shows the scroll's
			// price.
			MonoSingleton<CommonMessageBox>.instance.showYesNo(string.Format(L10n.getText("txt_prefix_sell"), prefixData.getPrefixPrice), delegate(MessageBoxAction clickedType)
			{
				if (clickedType == MessageBoxAction.Yes)
				{
					ContentManager.instance.reqSellPrefix(this, prefixData.itemId);
				}
			});
		}

		private void attachScroll(PrefixData data)
		{
			// Attaching is ignored in RankUp mode; otherwise the character slots show the attach
			// effect and the scroll is kept in _selectAttachdata.
			if (_selectMode == PrefixListSelectMode.RankUp) return;

			_dialogEquipment.enableCharacterSlotAttachEffect(true);
			_selectAttachdata = data;
		}
		
		/// <summary>
		/// Sorts equipped scrolls first, then new before not new. Only when both scrolls are not
		/// new does it go on to higher grade, then higher prefixCode, then higher blessedType.
		/// </summary>
		private int sortScrolls(ScrollSlot lhs, ScrollSlot rhs)
		{
			if (lhs.prefixData.isEquipped == true && rhs.prefixData.isEquipped == false)
			{
				return -1;
			}
			else if (lhs.prefixData.isEquipped == false && rhs.prefixData.isEquipped == true)
			{
				return 1;
			}
			else
			{
				return compareIsNew(lhs.prefixData, rhs.prefixData);
			}
		}

		private int compareIsNew(PrefixData lhs, PrefixData rhs)
		{
			if (lhs.isNew == true && rhs.isNew == true)
			{
				return 0;
			}
			else if (lhs.isNew == true && rhs.isNew == false)
			{
				return -1;
			}
			else if (lhs.isNew == false && rhs.isNew == true)
			{
				return 1;
			}
			else
			{
				return compareGrade(lhs, rhs);
			}
		}

		private int compareGrade(PrefixData lhs, PrefixData rhs)
		{
			if (lhs.grade > rhs.grade)
			{
				return -1;
			}
			else if (lhs.grade < rhs.grade)
			{
				return 1;
			}
			else
			{
				return compareIndex(lhs, rhs);
			}
		}

		private int compareIndex(PrefixData lhs, PrefixData rhs)
		{
			if (lhs.prefixCode > rhs.prefixCode)
			{
				return -1;
			}
			else if (lhs.prefixCode < rhs.prefixCode)
			{
				return 1;
			}
			else
			{
				return compareBlessed(lhs, rhs);
			}
		}

		private int compareBlessed(PrefixData lhs, PrefixData rhs)
		{
			// Subtracting lhs from rhs puts the larger blessedType first: lhs = 2 against rhs = 0
			// gives -2.
			return (rhs.blessedType - lhs.blessedType);
		}

		private void setGradeFilter(PrefixData.Grade grade)
		{
			// Choosing the current filter only closes the popup; a new filter clears selections
			// and rebuilds the list.
			if (_filterGrade == grade)
			{
				filterPopup.SetActive(false);
				return;
			}

			_filterGrade = grade;
			releaseAllGrades();
			updateInventory();
		}

		private void lockOpenMenuBtn(bool btnLock)
		{
			// The first child's label turns grey when locked and white when unlocked; the sprite,
			// the button and its collider follow the same flag.
			Transform child = openRankUpButton.transform.GetChild(0);
			if (null != child)
			{
				UILabel openMenuBtnText = child.GetComponent<UILabel>();
				if (openMenuBtnText != null)
				{
					openMenuBtnText.color = btnLock ? Color.gray : Color.white;
				}
			}

			
			if (btnLock)
			{
				openRankUpButton.normalSprite = disableButtonSpirte;
			}
			else
			{
				openRankUpButton.normalSprite = enableButtonSprite;
			}
			
			openRankUpButton.enabled = !btnLock;
			openRankUpButton.gameObject.GetComponent<Collider>().enabled = !btnLock;
			
		}

		private PrefixData[] getPrefixesForTutorial()
		{
			// If there is no tutorial controller this returns an empty array, since the caller
			// reads scrollData.Length.
			if (TutorialController.hasInstance() == false)
				return new PrefixData[0];

			List<PrefixData> prefixList = new List<PrefixData>();
			DataCode.Value[] codes = ContentManager.instance.getInputDataCodes(TutorialCategory.prefixComposite);
			for (int loop = 0; loop < codes.Length; loop++)
			{
				// Tutorial scrolls are built from the tutorial's data codes, with the loop index
				// as their id.
				prefixList.Add(new PrefixData(codes[loop], (PrefixId)loop, 0));
			}

			return prefixList.ToArray();
		}

		#region GUIEvent
		public void gevBuyInvenSlot()
		{
			Account account = Account.instance;

			if (account.prefixExpansionItemCount == PropertyTable.equiExpandMaxCount)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_ui_extension_max"));
				return;
			}

			// The price grows with each expansion: after two expansions, the next one costs the
			// ratio times 3.
			uint expandCost = PropertyTable.costPrefixExpandRatio * (account.prefixExpansionItemCount + 1u);
			MonoSingleton<CommonPayBox>.instance.purchaseTextOnly(
				PaymentMethod.Cash,
				expandCost,
				L10n.getText("txt_ui_purchase_prefix_extention"),
				L10n.getText("txt_ui_prefix case_extension"),
				(clickedType) =>
					 {
						 if (clickedType == PaymentMessageBoxAction.buy)
						 {
							 // The expansion is only requested if the player chooses buy.
							 ContentManager.instance.expandPrefixInvnetory(this, expandCost);
						 }
					 });
		}

		public void gevOpenFilterPopup()
		{
			filterPopup.SetActive(!filterPopup.activeSelf);
		}

		public void gevFilterTotal()
		{
			setGradeFilter(PrefixData.Grade.Invalid);
		}

		public void gevFilterNormal()
		{
			setGradeFilter(PrefixData.Grade.Normal);
		}

		public void gevFilterMasterpiece()
		{
			setGradeFilter(PrefixData.Grade.Masterpiece);
		}
		
		public void gevFilterArtifact()
		{
			setGradeFilter(PrefixData.Grade.Artifact);
		}

		public void gevFilterLegend()
		{
			setGradeFilter(PrefixData.Grade.Legend);
		}

		public void gevOpenRankUp()
		{
			// The returned field is kept for later picks. Rank-up mode starts with all picks
			// cleared, Legend blocked and the attach effect off.
			_prefixRankUpField = _dialogEquipment.openRankUpField();

			_selectMode = PrefixListSelectMode.RankUp;
			blockLastGradeScrolls();
			_dialogEquipment.enableCharacterSlotAttachEffect(false);
		}
		#endregion
	}
}
