/*
 * Runs a prefix rank-up panel. Callers fill its fixed set of slots one item at a time. The rank-up
 * button unlocks only when every slot is full and the account has the gold for the grade-based
 * cost, or when the prefix-rank tutorial is playing. Pressing it sends the slots' item ids in a
 * promote request. showRankUpEffect then plays the effect, and its animation event hands off to
 * showPrefixResult, which wires the result panel's close, confirm and reroll callbacks.
 * showRerollResult and setPromotedPrefix apply the rerolled and confirmed prefix, and the block
 * overlay stops closing while it is shown.
 */
using System;
using Pelteto;
using Pelteto.Protocol;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace Pelteto
{
	public class PrefixRankUpField : MonoBehaviour
	{
		[SerializeField]
		PrefixResult prefixResult;

		[SerializeField]
		PrefixRankUpSlot[] rankUpSlots;

		[SerializeField]
		UIButton rankUpBtn;

		[SerializeField]
		string enableButtonSprite;

		[SerializeField]
		string disableButtonSpirte;

		[SerializeField]
		UIButton closeBtn;

		[SerializeField]
		// 접두어 승급 비용
		UILabel rankUpCostLabel;

		[SerializeField]
		Animation effectAnimation;

		[SerializeField]
		GuiAnimationEventHandler animationEventHandler;

		[SerializeField]
		GameObject block;

		DialogEquipment _dialogEquipment;

		/// <summary>
		/// Cost for the grade of the most recently set item; 0 whenever all slots are empty.
		/// </summary>
		int _rankUpCost;

		[NonSerialized]
		List<PrefixId> _resourceIds = new List<PrefixId>();

		PrefixData _resultData;

		/// <summary>
		/// Grade of the most recently set item, sent with the promote request.
		/// </summary>
		PrefixData.Grade _currentGrade;

		/// <summary>
		/// Mirrors the block overlay; while true, gevClose does nothing.
		/// </summary>
		bool menuBlocked = false;

		bool isPlayingTutorial
		{
			get
			{
				return MonoSingleton<TutorialManager>.hasInstance() && MonoSingleton<TutorialManager>.instance.isPlaying(TutorialCategory.prefixRank);
			}
		}

		void Awake()
		{
			GUIDepthObject depthObject = GetComponent<GUIDepthObject>();

			// Routes the depth system's close through gevClose so a blocked panel cannot be closed
			// that way.
			depthObject.closeEvent = () =>
			{
				gevClose();
			};
		}

		#region PrefixView에서 호출
		// 승급 슬롯의 개수
		public int getFilledSlotCount()
		{
			int count = 0;

			for(int i = 0; i < rankUpSlots.Length; i++)
			{
				if(false == rankUpSlots[i].isEmpty)
				{
					++count;
				}
			}

			return count;
		}

		// 비어 있는 슬롯의 인덱스
		public int getEmptyIndex()
		{
			for(int i = 0; i < rankUpSlots.Length; i++)
			{
				if(true == rankUpSlots[i].isEmpty)
				{
					return i;
				}
			}

			// -1 means every slot is filled; setItem relies on this to drop extra items.
			return -1;
		}

		public void setBlock(bool blockScreen)
		{
			block.SetActive(blockScreen);

			menuBlocked = blockScreen;
		}

		public void open(DialogEquipment dialogEquipment)
		{
			_dialogEquipment = dialogEquipment;

			for(int i = 0; i < rankUpSlots.Length; i++)
			{
				rankUpSlots[i].setDialoEquipment(dialogEquipment);
			}

			resetItems();
		}

		// 슬롯에 아이템 세팅
		public void setItem(int prefixIndex, PrefixData data)
		{
			int emptyIndex = getEmptyIndex();

			// With no free slot the item is silently ignored and nothing else changes.
			if(-1 == emptyIndex)
			{
				return;
			}
			_currentGrade = data.prefixGrade;
			rankUpSlots[emptyIndex].setIcon(prefixIndex, data);

			// Each new item overwrites the cost, so the label shows the cost for the last item's
			// grade.
			_rankUpCost = PrefixRankUpCostRate.getCost(data.prefixGrade);
			rankUpCostLabel.text = L10n.toIntString(_rankUpCost);

			bool hasGold = Account.instance.hasEnoughPayment(PaymentMethod.Gold, (uint)_rankUpCost);

			// Only a full set of slots can unlock the button; otherwise it stays as resetItems or
			// removeItem left it, which is locked.
			if(getFilledSlotCount() == rankUpSlots.Length)
			{
				if(isPlayingTutorial || hasGold)
				{
					lockRankUpBtn(false);
				}
			}
		}

		// 아이템을 슬롯에서 제거
		public void removeItem(int prefixIndex)
		{
			int slotIndex = getSlotIndex(prefixIndex);

			if(-1 == slotIndex)
			{
				return;
			}

			rankUpSlots[slotIndex].removeSlot();

			// The cost label clears only when the last item is removed; partial removals keep the
			// previous cost.
			if(0 == getFilledSlotCount())
			{
				_rankUpCost = 0;
				rankUpCostLabel.text = _rankUpCost.ToString();
			}

			// Any removal leaves at least one slot empty, so the button always locks here.
			lockRankUpBtn(true);
		}

		// 모든 아이템을 슬롯에서 제거
		public void resetItems()
		{
			for(int i = 0; i < rankUpSlots.Length; i++)
			{
				rankUpSlots[i].removeSlot();
			}

			// Resetting re-enables the close button along with emptying every slot.
			lockCloseBtn(false);
			lockRankUpBtn(true);

			_rankUpCost = 0;
			rankUpCostLabel.text = _rankUpCost.ToString();
		}
		#endregion

		public void showRankUpEffect(PrefixRankupResult result)
		{
			_resultData = new PrefixData(result.prefix.prefixCode, result.prefix.prefixId, result.prefix.blessed);

			// Removes the scrolls recorded by gevRankUpPrefix before the result is shown.
			Account.instance.prefixInventory.removeScrolls(_resourceIds);

			effectAnimation.Play("Prefix_EnhancementAni");

			for(int i = 0; i < rankUpSlots.Length; i++)
			{
				rankUpSlots[i].showEffect(true);
			}

			// showPrefixResult runs when the animation fires its event, not right away.
			animationEventHandler.animationEvent = showPrefixResult;
		}

		public void showPrefixResult()
		{
			for(int i = 0; i < rankUpSlots.Length; i++)
			{
				rankUpSlots[i].showEffect(false);
			}

			prefixResult.closePrefixResult = closePrefixResult;
			prefixResult.confirmPromotedPrefix = confirmPromotedPrefix;
			prefixResult.rerollPrefix = rerollPrefix;

			prefixResult.gameObject.SetActive(true);
			prefixResult.updateData(_resultData);

			// In the tutorial, the next step is tried one second after the result appears.
			if(isPlayingTutorial)
			{
				StartCoroutine(waitAndTryNextTutorialStep());
			}
		}

		IEnumerator waitAndTryNextTutorialStep()
		{
			yield return new WaitForSeconds(1f);

			MonoSingleton<TutorialManager>.instance.tryNextStep();
		}

		void closePrefixResult()
		{
			prefixResult.gameObject.SetActive(false);

			setBlock(false);

			_dialogEquipment.resetPrefixInventory();
		}

		void rerollPrefix()
		{
			// The reroll price key is the fixed prefix plus the result's grade as text.
			var rerollPrice = PropertyTable.getUint32("cost.prefix_reroll_" + _resultData.grade.ToString());

			MonoSingleton<CommonPayBox>.instance.purchaseTextOnly(
				PaymentMethod.Cash,
				rerollPrice,
				L10n.getText("txt_ui_purchase_reroll"),
				L10n.getText("txt_prefix_reroll_msg"),
				(clickedType) => {
					// Only Yes sends the reroll request; any other choice leaves the result panel
					// open.
					if(clickedType == PaymentMessageBoxAction.Yes)
					{
						MonoSingleton<ContentManager>.instance.reqRerollPrefix(this, _resultData.itemId);
					}
				});
		}

		public void showRerollResult(PrefixRerollResult result, PrefixId uid)
		{
			// Hides the old result and blocks input, then promoteEffectEnd shows the new data and
			// unblocks.
			prefixResult.gameObject.SetActive(false);

			setBlock(true);

			// Keeps the caller's uid rather than an id from the reroll result.
			_resultData = new PrefixData(result.prefix.prefixCode, uid, result.prefix.blessed);

			promoteEffectEnd();
		}

		// 승급 이펙트가 끝나고 호출
		void promoteEffectEnd()
		{
			prefixResult.closePrefixResult = closePrefixResult;
			prefixResult.confirmPromotedPrefix = confirmPromotedPrefix;
			prefixResult.rerollPrefix = rerollPrefix;

			prefixResult.gameObject.SetActive(true);
			setBlock(false);
			prefixResult.updateData(_resultData);
		}

		void confirmPromotedPrefix()
		{
			MonoSingleton<CommonMessageBox>.instance.showYesNo(
				string.Format(L10n.getText("txt_prefix_confirm_rerolled_prefix"), _resultData.getNameWithLevel()),
				(MessageBoxAction clickedType) =>
				{
					if(clickedType == MessageBoxAction.Yes)
					{
						// During the tutorial, confirming just closes the panel without a server
						// request.
						if (isPlayingTutorial)
						{
							closePrefixResult();
						}
						else
						{
							MonoSingleton<ContentManager>.instance.reqConfirmPromotedPrefix(this, _resultData.itemId);
						}
					}
				});
		}

		public void setPromotedPrefix(PrefixId uid)
		{
			// Keeps the code and blessing, swaps in the uid it is given, then adds the scroll to
			// the inventory before closing.
			_resultData = new PrefixData(_resultData.prefixCode, uid, _resultData.blessedType);

			Account.instance.prefixInventory.addScroll(_resultData);

			closePrefixResult();
		}

		#region private method
		/// <summary>
		/// Returns the first slot whose stored index matches, or -1; empty slots hold -1 as their
		/// index.
		/// </summary>
		int getSlotIndex(int prefixIndex)
		{
			int index = -1;
			for(int i = 0; i < rankUpSlots.Length; i++)
			{
				if(prefixIndex == rankUpSlots[i].prefixIndex)
				{
					index = i;
					break;
				}
			}
			return index;
		}

		void lockCloseBtn(bool btnLock)
		{
			closeBtn.enabled = !btnLock;
			closeBtn.gameObject.GetComponent<Collider>().enabled = !btnLock;
		}

		void lockRankUpBtn(bool btnLock)
		{
			// The first child's label turns gray when locked and white when unlocked.
			var childLabel = rankUpBtn.transform.GetChild(0);
			if(null != childLabel)
			{
				UILabel childLabelComp = childLabel.GetComponent<UILabel>();
				if(childLabelComp != null)
				{
					childLabelComp.color = btnLock ? Color.gray : Color.white;
				}
			}
			if(btnLock)
			{
				rankUpBtn.normalSprite = disableButtonSpirte;
			}
			else
			{
				rankUpBtn.normalSprite = enableButtonSprite;
			}
			// Both the button and its collider are toggled, so a locked button ignores taps.
			rankUpBtn.enabled = !btnLock;
			rankUpBtn.gameObject.GetComponent<Collider>().enabled = !btnLock;
		}
		#endregion

		#region guiEvent
		public void gevClose()
		{
			if (menuBlocked)
				return;

			_dialogEquipment.closeRankUpField();
		}

		public void gevRankUpPrefix()
		{
			// The tutorial path skips the server: it builds a result from the tutorial's output
			// code and plays the effect directly.
			if(isPlayingTutorial)
			{
				MonoSingleton<TutorialManager>.instance.tryNextStep();
				
				setBlock(true);

				DataCode.Value prefixOutput = MonoSingleton<ContentManager>.instance.getOutputDataCode(TutorialCategory.prefixComposite);

				PrefixScroll scroll = new PrefixScroll();
				scroll.itemCode = (UInt32)prefixOutput;

				PrefixRankupResult result = new PrefixRankupResult();
				result.prefix = scroll;

				showRankUpEffect(result);
			}
			else
			{
				// Pressing with any slot empty does nothing.
				if (getFilledSlotCount() == rankUpSlots.Length)
				{
					_resourceIds.Clear();
					// Clears the previous result before the new request goes out.
					_resultData = null;
					for (int i = 0; i < rankUpSlots.Length; i++)
					{
						_resourceIds.Add(rankUpSlots[i].prefixData.itemId);
					}

					MonoSingleton<ContentManager>.instance.reqPromotePrefix(this, _resourceIds, _currentGrade);
				}
			}
		}

		public void gevHelpTutorial_PrefixComposition()
		{
			// Searches the scene for the dialog instead of using the reference stored by open.
			var dialogEquipment = FindObjectOfType<DialogEquipment>();

			dialogEquipment.helpTutorial_PrefixComposition();
		}
		#endregion
	}

}
