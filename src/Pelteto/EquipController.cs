/*
 * Sends equip and unequip requests for an avatar through the session manager and applies the
 * server's reply to the avatar and the account inventory. The single-item methods wrap one item in
 * a one-entry EquipInfo list, while the auto methods build the list from an array indexed by slot.
 * Supporter variants identify the avatar by its data code instead of its id and skip tutorial
 * handling. Each equip callback reports a failed result code first, then still applies any
 * returned equips and runs the caller's follow-up action. Unequip does its local work only on
 * success.
 */
using System.Collections.Generic;
using Pelteto.Protocol;

namespace Pelteto {
	public class EquipController : Singleton<EquipController> {
		/// <summary>
		/// Number of array entries the auto-equip methods scan; the items array passed to them must
		/// hold at least this many entries, or indexing past its end throws.
		/// </summary>
		private const int _MAXEQUIP = 10;

		/// <summary>
		/// The slot is checked before anything is sent, so an invalid slot makes the call a silent
		/// no-op and doAfterEquip never runs.
		/// </summary>
		public void reqEquip(AvatarBase avatar, EquipmentItem item, EquipSlot.Value equipSlot, System.Action doAfterEquip = null) {
			if (!EquipSlot.isValid(equipSlot)) {
				return;
			}
			
			var equips = new List<EquipInfo>();
			var equip = new EquipInfo();
			equip.itemId = item.itemId;
			equip.equipSlot = equipSlot;
			equips.Add(equip);
			
			if (equips.Count > 0) {
				// Avatar state changes only inside this callback, from the equips the server
				// returns rather than from the requested item, so the local view follows what the
				// server accepted.
				MonoSingleton<SessionManager>.instance.equip(Singleton<Account>.instance.id, avatar.id, equips, 
				(RequestResultCode requestResultCode, EquipResult value, System.Action retryCallback) => {
					if (!SessionManager.isOK(requestResultCode)) {
						MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					}//if
					
					if (value != null && value.equips != null) {
						avatar.equip(value.equips, Singleton<Account>.instance.inventory);
					}//if
					
					if (doAfterEquip != null) {
						doAfterEquip();
					}//if
					
					if (MonoSingleton<TutorialManager>.hasInstance() && MonoSingleton<TutorialManager>.instance.isPlaying(TutorialCategory.NORMAL_TUTORIAL)) {
						MonoSingleton<TutorialManager>.instance.tryNextStep();
					}//if
				});
			}//if
		}//reqEquip
		
		public void reqEquipSupporter(AvatarBase avatar, EquipmentItem item, EquipSlot.Value equipSlot, System.Action doAfterEquip = null) {
			if (!EquipSlot.isValid(equipSlot)) {
				return;
			}
			
			var equips = new List<EquipInfo>();
			var equip = new EquipInfo();
			equip.itemId = item.itemId;
			equip.equipSlot = equipSlot;
			equips.Add(equip);
			
			if (equips.Count > 0) {
				// Supporters are addressed by the avatar's data code cast to int rather than by
				// avatar.id; the callback matches reqEquip but has no tutorial step.
				MonoSingleton<SessionManager>.instance.equipSupporter(Singleton<Account>.instance.id, (int)avatar.dataCode, equips, 
				                                                      (RequestResultCode requestResultCode, EquipResult value, System.Action retryCallback) => {
					if (!SessionManager.isOK(requestResultCode)) {
						MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					}//if
					
					if (value != null && value.equips != null) {
						avatar.equip(value.equips, Singleton<Account>.instance.inventory);
					}//if
					
					if (doAfterEquip != null) {
						doAfterEquip();
					}//if
				});
			}//if
		}//reqEquipSupporter
		
		public void reqUnEquip(AvatarBase avatar, EquipmentItem item, EquipSlot.Value equipSlot,  System.Action doAfterUnequip = null) {
			// The request carries only the item id; the slot cleared locally is the equipSlot
			// argument, not anything taken from the reply.
			MonoSingleton<SessionManager>.instance.unequip(Singleton<Account>.instance.id, avatar.id, item.itemId,
			(RequestResultCode requestResultCode, ItemBase value, System.Action retryCallback) => {
				if (SessionManager.isOK(requestResultCode)) {
					avatar.unequip(equipSlot, Singleton<Account>.instance.inventory);
					
					if (doAfterUnequip != null) {
						doAfterUnequip();
					}//if
				} else {
					MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
				}//if
			});
		}//reqUnEquip
		
		/// <summary>
		/// Sends the chat manager's respawn message when either of the first two array entries
		/// holds an item.
		/// </summary>
		private void sendEquipMessage(EquipmentItem[] items) {
			if (items[0] != null || items[1] != null) {
				MonoSingleton<ChatManager>.instance.sendRespwanMessage();
			}//if
		}//sendEquipMessage
		
		/// <summary>
		/// Array index i becomes the slot number of each entry, so items must be laid out by slot,
		/// and null entries are skipped. Example: an array with only [0] and [3] set produces two
		/// entries with slots 0 and 3.
		/// </summary>
		public void reqAutoEquip(InventoryController inventoryController, AvatarBase avatar, EquipmentItem[] items, System.Action doAfterEquip = null) {
			List<EquipInfo> equips = new List<EquipInfo>();
			
			for (int i = 0; i < _MAXEQUIP; ++i) {
				if (items[i] == null) {
					continue;
				}
				var pair = new EquipInfo();
				pair.itemId = items[i].itemId;
				pair.slot = (sbyte)i;
				equips.Add(pair);
			}//for i
			
			if (equips.Count > 0) {
				MonoSingleton<SessionManager>.instance.equip(Singleton<Account>.instance.id, avatar.id, equips,
				(RequestResultCode requestResultCode, EquipResult value, System.Action retryCallback) => {
					// 에러 처리
					if (!SessionManager.isOK(requestResultCode)) {
						MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					}//if
					
					// 결과 데이터 처리
					if (value != null && value.equips != null) {
						avatar.equip(value.equips, Singleton<Account>.instance.inventory);
					}//if
					
					// 추가 작업
					if (doAfterEquip != null) {
						doAfterEquip();
					}//if
					
					// Runs after doAfterEquip and regardless of the result code, and it reads the
					// original items array rather than the server reply.
					sendEquipMessage(items);
					
					if (MonoSingleton<TutorialManager>.hasInstance() && MonoSingleton<TutorialManager>.instance.isPlaying(TutorialCategory.NORMAL_TUTORIAL)) {
						MonoSingleton<TutorialManager>.instance.tryNextStep();
					}//if
				});
			} else {
				if (MonoSingleton<TutorialManager>.hasInstance() && MonoSingleton<TutorialManager>.instance.isPlaying(TutorialCategory.NORMAL_TUTORIAL)) {
					MonoSingleton<TutorialManager>.instance.tryNextStep();
				}//if
			}
			
			equips.Clear();
		}//reqAutoEquip
		
		public void reqAutoEquipSupporter(InventoryController inventoryController, AvatarBase avatar, EquipmentItem[] items, System.Action doAfterEquip = null) {
			List<EquipInfo> equips = new List<EquipInfo>();
			
			for (int i = 0; i < _MAXEQUIP; ++i) {
				var selectedItem = items[i];
				if (selectedItem != null) {
					var pair = new EquipInfo();
					pair.itemId = selectedItem.itemId;
					// Here the index is cast to EquipSlot.Value and stored in equipSlot, whereas
					// reqAutoEquip writes it to the sbyte slot field.
					pair.equipSlot = (EquipSlot.Value)i;
					equips.Add(pair);
				}//if
			}//for i
			
			if (equips.Count > 0) {
				MonoSingleton<SessionManager>.instance.equipSupporter(Singleton<Account>.instance.id, (int)avatar.dataCode, equips,
				                                                      (RequestResultCode requestResultCode, EquipResult value, System.Action retryCallback) => {
					// 에러 처리
					if (!SessionManager.isOK(requestResultCode)) {
						MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
					}//if
					
					// 결과 데이터 처리
					if (value != null && value.equips != null) {
						avatar.equip(value.equips, Singleton<Account>.instance.inventory);
					}//if
					
					// 추가 작업
					if (doAfterEquip != null) {
						doAfterEquip();
					}//if
				});
			}//if
			
			equips.Clear();
		}//reqAutoEquipSupporter
	}//EquipController
}//Pelteto
