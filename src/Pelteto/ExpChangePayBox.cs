/*
 * Drives a confirmation box for exchanging or moving experience between two supporters of the
 * current account. open stores the two supporter codes, the change type and the payment method,
 * then fills the title, arrows, names and cost. The request GUI event routes through ReqExpChange,
 * which runs the matching check and, only if it passes, sends unequip-all requests for both
 * supporters and then the experience request. On a successful response the payment is deducted
 * locally, the returned experience values are applied, the box hides itself and the callback from
 * ExpChangeResult runs. open must be called before the request event, because every check and
 * request reads the fields it sets.
 */
using UnityEngine;

using Pelteto.Protocol;

namespace Pelteto
{
	public class ExpChangePayBox : MonoBehaviour
	{
		/// <summary>
		/// Widget references assigned in the inspector; updateUI writes into them and nothing reads
		/// them back.
		/// </summary>
		[System.Serializable]
		public struct GUIExpChangePayBox
		{
			public UILabel title;
			public UILabel leftName;
			public UILabel rightName;
			public UILabel message;

			public UISprite paymentIcon;
			public UILabel cost;
			public UILabel typeInfo;
		}

		[SerializeField]
		private GUIExpChangePayBox guiLinker;

		[SerializeField]
		GameObject exchangeArrow;

		[SerializeField]
		GameObject movementArrow;

		/// <summary>
		/// Both codes are resolved through Account.instance.getSupporter at each use rather than
		/// cached as Supporter objects. In a movement, left is the supporter giving experience and
		/// right the one receiving it.
		/// </summary>
		DataCode.Value _leftAvatar;
		DataCode.Value _rightAvatar;

		/// <summary>
		/// May stay null; it is invoked only after a successful exchange or movement response,
		/// never on a failed check or request error.
		/// </summary>
		System.Action _callback;


		/// <summary>
		/// Chooses the check, the request and the displayed texts; any value other than ExChange
		/// takes the movement path everywhere.
		/// </summary>
		ExpChangePopup.ExpChangeType _currentChangeType;
		PaymentMethod _currentPaymentMethod;

		//-----------------------------------------------------------//
		
		public void open(DataCode.Value left, DataCode.Value right , ExpChangePopup.ExpChangeType type,  PaymentMethod paymentMethod)
		{
			_leftAvatar = left;
			_rightAvatar = right;

			_currentChangeType = type;
			_currentPaymentMethod = paymentMethod;

			updateUI();
		}

		public void ExpChangeResult (System.Action callback)
		{
			_callback = callback;
		}


		void updateUI()
		{
			// The arrow objects are mutually exclusive: exchange shows exchangeArrow, movement
			// shows movementArrow.
			if(_currentChangeType == ExpChangePopup.ExpChangeType.ExChange)
			{
				guiLinker.title.text = L10n.getText("txt_msg_expchange_exchange");
				exchangeArrow.SetActive(true);
				movementArrow.SetActive(false);
				guiLinker.typeInfo.text = L10n.getText("txt_msg_expchange_exp_exchange");

				// Any payment other than Cash is shown as one potion, so the cost label is a fixed
				// "1".
				if(_currentPaymentMethod == PaymentMethod.Cash)
				{
					guiLinker.paymentIcon.spriteName = "Cash";
					guiLinker.cost.text = PropertyTable.costExpchangeExchange.ToString();	
				}
				else
				{
					guiLinker.paymentIcon.spriteName = "EXP_Switch";
					guiLinker.cost.text = "1";	
				}

			}
			else
			{
				guiLinker.title.text = L10n.getText("txt_msg_expchange_movement");
				exchangeArrow.SetActive(false);
				movementArrow.SetActive(true);
				guiLinker.typeInfo.text = L10n.getText("txt_msg_expchange_exp_movement");
				
				if(_currentPaymentMethod == PaymentMethod.Cash)
				{
					guiLinker.paymentIcon.spriteName = "Cash";
					guiLinker.cost.text = PropertyTable.costExpchangeMovement.ToString();	
				}
				else
				{
					guiLinker.paymentIcon.spriteName = "EXP_Giveall";
					guiLinker.cost.text = "1";	
				}
			}

			// Names are colored by the grade of the NPC group behind each supporter's data code;
			// both sides are built the same way.
			Account account = Account.instance;
			
			Supporter supporter1 = account.getSupporter(_leftAvatar);
			Supporter supporter2 = account.getSupporter(_rightAvatar);
			
			ItemGrade.Value npcGrade = NpcCode.getNpcGrade(NpcCode.getNpcGroupIndex(supporter1.dataCode));
			guiLinker.leftName.text = Colors.makeColorNGUIText(L10n.getDataCodeName(supporter1.dataCode), Colors.getGradeColor(npcGrade));


			ItemGrade.Value supporterGrade = NpcCode.getNpcGrade(NpcCode.getNpcGroupIndex(supporter2.dataCode));
			guiLinker.rightName.text = Colors.makeColorNGUIText(L10n.getDataCodeName(supporter2.dataCode), Colors.getGradeColor(supporterGrade));
			// The unequip warning is always shown, since both supporters get every item removed
			// before the request.
			guiLinker.message.text = L10n.getText("txt_msg_expchange_unequipall");
		}


		/// <summary>
		/// Returns true when the inventory lacks room for everything the two supporters wear in
		/// slots from MainWeapon up to int value 9. Free space is getEquipSlotCount minus
		/// getItemCount; for example 100 slots, 95 items and 6 equipped pieces gives 5 &lt; 6, so
		/// it reports full.
		/// </summary>
		bool checkInventoryIsFull(Supporter lSupporter, Supporter rSupporter)
		{
			int unEquipCount = 0;

			for (EquipSlot.Value i = EquipSlot.Value.MainWeapon; (int)i < 10; ++i)
			{
				if(lSupporter.getEquippedItem(i)  != null)
				{
					unEquipCount++;
				}
				
				if(rSupporter.getEquippedItem(i)  != null)
				{
					unEquipCount++;
				}
			}


			Inventory inven = Account.instance.inventory;
			if(inven.getEquipSlotCount() - inven.getItemCount() < unEquipCount)
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// Checks run in order and stop at the first failure, which shows one message and returns
		/// false: equal experience, full inventory, then payment. A payment method other than Cash
		/// or ExpExchangePotion skips the payment check.
		/// </summary>
		bool checkContenInfoExchange(PaymentMethod payment)
		{
			Account account = Account.instance;
			
			Supporter supporter1 = account.getSupporter(_leftAvatar);
			Supporter supporter2 = account.getSupporter(_rightAvatar);
			
			if(supporter1.currentExperience == supporter2.currentExperience)
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_expchange_sameexp"), null);
				return false;
			}
			
			if(checkInventoryIsFull(supporter1, supporter2))
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_expchange_inventoryfull"), null);
				return false;
			}

			if(payment == PaymentMethod.Cash)
			{
				if(!account.hasEnoughPayment(PaymentMethod.Cash, PropertyTable.costExpchangeExchange))
				{
					MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_prefix_not_enough_cash"), null);
					return false;
				}				
			}
			else if(payment == PaymentMethod.ExpExchangePotion)
			{
				// Same consumable code that useCost consumes for this method, so the check and the
				// deduction stay in step.
				DataCode.Value itemCode = ConsumableItemCode.getDataCode(1,401);

				if(account.inventory.getItemAmount(itemCode) <= 0)
				{
					MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_expchange_nothingexchangepotion"), null);
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Same pattern as the exchange check but directional: the receiver (right) must be below
		/// the table's maximum experience and the giver (left) must have more than zero.
		/// </summary>
		bool checkContenInfoMovement(PaymentMethod payment)
		{
			Account account = Account.instance;

			Supporter supporter1 = account.getSupporter(_leftAvatar);
			Supporter supporter2 = account.getSupporter(_rightAvatar);

			// At or above the max counts as full, so a receiver exactly at the max is rejected.
			if(supporter2.currentExperience >= BaseDataTable<ExpTable, ExpTemplate, int>.instance.getMaxExp())
			{
				ItemGrade.Value npcGrade = NpcCode.getNpcGrade(NpcCode.getNpcGroupIndex(supporter2.dataCode));
				MonoSingleton<CommonMessageBox>.instance.showOk( string.Format(L10n.getText("txt_msg_expchange_maxexp"), Colors.makeColorNGUIText(L10n.getDataCodeName(supporter2.dataCode), Colors.getGradeColor(npcGrade))), null);
				return false;
			}

			if(supporter1.currentExperience == 0)
			{
				ItemGrade.Value npcGrade = NpcCode.getNpcGrade(NpcCode.getNpcGroupIndex(supporter1.dataCode));
				MonoSingleton<CommonMessageBox>.instance.showOk( string.Format(L10n.getText("txt_msg_expchange_nothingexp"),Colors.makeColorNGUIText(L10n.getDataCodeName(supporter1.dataCode), Colors.getGradeColor(npcGrade))), null);
				return false;
			}
		
			if(checkInventoryIsFull(supporter1, supporter2))
			{
				MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_expchange_inventoryfull"), null);
				return false;
			}
	
			if(payment == PaymentMethod.Cash)
			{
				if(!account.hasEnoughPayment(PaymentMethod.Cash, PropertyTable.costExpchangeMovement))
				{
					MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_prefix_not_enough_cash"), null);
					return false;
				}
				
			}
			else if(payment == PaymentMethod.ExpMovementPotion)
			{
				if(account.inventory.getItemAmount(ConsumableItemCode.getDataCode(1, 402))  <= 0)
				{
					MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_expchange_nothingmovepotion"), null);
					return false;
				}
			}
			
			return true;
		}



		/// <summary>
		/// Unequip requests for both supporters are issued before the exchange request. On success,
		/// value.goods is cast to uint and handed to useCost, and each returned entry is matched by
		/// supporterId through findNpcByGroupCode; entries with no match are skipped.
		/// </summary>
		void reqExpExChange(PaymentMethod payment)
		{
			Supporter supporter1 = Account.instance.getSupporter(_leftAvatar);
			Supporter supporter2 = Account.instance.getSupporter(_rightAvatar);


			reqUnequipAll(_leftAvatar);
			reqUnequipAll(_rightAvatar);

			MonoSingleton<SessionManager>.instance.changeExp(Account.instance.id, payment, supporter1.supporterId, supporter2.supporterId, (requestResultCode, value, retryCallback) =>
			{
				if(SessionManager.isOK(requestResultCode))
				{
					uint goldCost = (uint)value.goods;
					useCost(payment, goldCost);

					for(int i = 0; i < value.list.Count; i++)
					{
						// The server's experience values overwrite local ones, so both sides
						// reflect the response rather than a local calculation.
						Supporter supporter = Account.instance.findNpcByGroupCode(value.list[i].supporterId);
						if(supporter != null)
						{
							supporter.setExp((ulong)value.list[i].exp);
						}
					}

					gevClose();

					if(_callback != null)
						_callback();
				}
				else
				{
					// On failure the box stays open and the callback is not run;
					// requestErrorAction receives the retry delegate.
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
				}
			});
		}

		/// <summary>
		/// Mirrors reqExpExChange but calls metastasizeExp; keep the two response handlers in sync
		/// when changing either.
		/// </summary>
		void reqExpMovement(PaymentMethod payment)
		{
			Supporter supporter1 = Account.instance.getSupporter(_leftAvatar);
			Supporter supporter2 = Account.instance.getSupporter(_rightAvatar);
			
			reqUnequipAll(_leftAvatar);
			reqUnequipAll(_rightAvatar);

			MonoSingleton<SessionManager>.instance.metastasizeExp(Account.instance.id, payment,  supporter1.supporterId, supporter2.supporterId, (requestResultCode, value, retryCallback) =>
			{
				if(SessionManager.isOK(requestResultCode))
				{
					uint goldCost = (uint)value.goods;
					useCost(payment, goldCost);
					
					for(int i = 0; i < value.list.Count; i++)
					{
						Supporter supporter = Account.instance.findNpcByGroupCode(value.list[i].supporterId);
						if(supporter != null)
						{
							supporter.setExp((ulong)value.list[i].exp);
						}
					}

					gevClose();

					if(_callback != null)
						_callback();


				}
				else
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
				}
			});
		}



		/// <summary>
		/// Entry point for the request button; the check and request for the current change type
		/// are paired here, so a failed check sends nothing.
		/// </summary>
		void ReqExpChange()
		{
			// 경험치 수정, 경험치 이동 API 호출
			if (_currentChangeType == ExpChangePopup.ExpChangeType.ExChange)
			{
				// 경험치 교환
				if(checkContenInfoExchange(_currentPaymentMethod))
				{
					reqExpExChange(_currentPaymentMethod);
				}
			}else{
				// 경험치 이동
				if(checkContenInfoMovement(_currentPaymentMethod))
				{
					reqExpMovement(_currentPaymentMethod);
				}
			}
		}
		
	

		/// <summary>
		/// On success, each unequipped uid is mapped back to its slot on the supporter and moved
		/// into the account inventory; stats are recomputed once after the loop rather than per
		/// item.
		/// </summary>
		void reqUnequipAll(DataCode.Value supporterid)
		{
			Supporter supporter = Account.instance.getSupporter(supporterid);
			MonoSingleton<SessionManager>.instance.unequipAll(Account.instance.id, supporter.supporterId, 1, (requestResultCode, value, retryCallback) =>
			{
			
				if(SessionManager.isOK(requestResultCode))
				{
				
					for(int i=0;i<value.unequips.Count;++i)
					{
						// 해제.
						Pelteto.Protocol.ItemIdStruct unEqipItem = value.unequips[i];

						EquipSlot.Value slot = supporter.getItemSlot(unEqipItem.uid);
						supporter.unequip(slot, Account.instance.inventory);
					}

					supporter.updateStats(null, false, false);
				}
				else
				{
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
				}
			});
		}


		/// <summary>
		/// Cash uses the amount returned by the server; potions consume one item each, using the
		/// same codes the checks test. Other payment methods deduct nothing locally.
		/// </summary>
		void useCost(PaymentMethod payment, uint cost)
		{
			if(payment == PaymentMethod.Cash)
			{
				MonoSingleton<ContentManager>.instance.setCashwithUIEffect(cost);
			}
			else if(payment == PaymentMethod.ExpExchangePotion)
			{
				Account.instance.inventory.use(ConsumableItemCode.getDataCode(1, 401), 1);
			}
			else if(payment == PaymentMethod.ExpMovementPotion)
			{
				Account.instance.inventory.use(ConsumableItemCode.getDataCode(1, 402), 1);
			}
		}
		//-----------------------------------------------------------//
	
		#region GUI events

		public void gevReqExpChange()
		{
			ReqExpChange();
		}

		public void gevClose()
		{
			// Also called from the success handlers, so a completed request closes the box before
			// the callback runs.
			gameObject.SetActive(false);
		}
		#endregion
	}
}
