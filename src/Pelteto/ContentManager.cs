/*
 * Keeps the account's currency and the on-screen headers in step, and sends the server requests
 * that several screens share. Every request calls SessionManager with the account id and one
 * callback. A failed result code goes to requestErrorAction with the retry callback, and only a
 * successful one changes the account or runs the caller's callback. Gains and spends go through
 * pushGameConfig and pushGameConfigToUse, which update the account before the info bar and the
 * lobby header. Server totals reach those two as a difference through setWithUIEffect. Tutorial
 * lookups read the tutorial table for the controller's current order and the given category.
 */
using System;
using System.Collections.Generic;
using Pelteto.Protocol;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Shared content actions: currency changes shown on the info bar, and the requests several
    /// screens send alike (party, compose, prefix, pet, inventory expansion).
    /// </summary>
    public class ContentManager : MonoSingleton<ContentManager>
    {
        /// <summary>
        /// Through ConsumableItemCode.getDataCode these two form the data code of the summon stones
        /// whose local count reqSupporterCompose brings down to the server's.
        /// </summary>
        const int MaterialItemType = 5;
        const int NormalSummonStone = 201;

        //------------------------ currency ------------------------
        public void pushGameConfig(ConsumableItemType.Value type, uint amount)
        {
            // The account is credited first, so the headers show the new balance. The menu's info
            // bar is skipped when the menu manager or its bar does not exist yet.
            Account.instance.gain(type, amount);
            if (MonoSingleton<DialogMenuManager>.hasInstance() && MonoSingleton<DialogMenuManager>.instance.gameInfoUI != null)
            {
                MonoSingleton<DialogMenuManager>.instance.gameInfoUI.gainUIUpdate(type, amount);
            }
            // The lobby's own header, under the menu, shows the change too.
            DialogGameInfoLobby lobbyInfo = FindObjectOfType<DialogGameInfoLobby>();
            // FindObjectOfType searches the loaded scene on every call and returns null when no
            // lobby header is present, and then that header is simply skipped.
            if (lobbyInfo != null)
            {
                lobbyInfo.gainUIUpdate(type, amount);
            }
        }

        public void pushGameConfigToUse(ConsumableItemType.Value type, uint amount)
        {
            // Spends amount from the account, then plays the use effect on the same two headers,
            // each only when present. Callers in this class come here only after the server has
            // accepted the purchase.
            Account.instance.use(type, amount);
            if (MonoSingleton<DialogMenuManager>.hasInstance() && MonoSingleton<DialogMenuManager>.instance.gameInfoUI != null)
            {
                MonoSingleton<DialogMenuManager>.instance.gameInfoUI.useUIUpdate(type, amount);
            }
            // The lobby's own header, under the menu, shows the change too.
            DialogGameInfoLobby lobbyInfo = FindObjectOfType<DialogGameInfoLobby>();
            if (lobbyInfo != null)
            {
                lobbyInfo.useUIUpdate(type, amount);
            }
        }

        /// <summary>
        /// Sets gold to the server's total, shown as a gain or a use of the difference.
        /// </summary>
        public void setGoldwithUIEffect(uint gold)
        {
            setWithUIEffect(ConsumableItemType.Value.Gold, Account.instance.gold, gold);
        }

        public void setCashwithUIEffect(uint cash)
        {
            // As with gold, cash is the server's total after the change, not an amount to add.
            setWithUIEffect(ConsumableItemType.Value.Cash, Account.instance.cash, cash);
        }

        private void setWithUIEffect(ConsumableItemType.Value type, uint current, uint total)
        {
            // The branch keeps the unsigned subtraction from wrapping. With current 500, a total
            // of 320 gives a use of 180 and a total of 700 gives a gain of 200; equal values push
            // a gain of 0 to the headers.
            if (total >= current)
            {
                pushGameConfig(type, total - current);
            }
            else
            {
                pushGameConfigToUse(type, current - total);
            }
        }

        public void changedBattlePower(Avatar avatar)
        {
            // A null avatar is ignored; otherwise its battle power is set to the base value
            // GameManager computes for it.
            if (avatar == null)
            {
                return;
            }
            avatar.setBattlePower(MonoSingleton<GameManager>.instance.getAvatarBaseBattlePower(avatar));
        }

        /// <summary>
        /// A full stamina bar cannot be recharged; otherwise the item shop offers the candies.
        /// </summary>
        public void tryRechargeFatigue()
        {
            // An active avatar must be set, since its fatigue is read directly.
            Avatar avatar = Account.instance.activeAvatar;
            // At or above the limit, the message fills its format slot with the fatigue label and
            // the shop does not open.
            if (avatar.fatigue >= avatar.getMaxFatigueLimit())
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText("txt_msg_cant_charge_fatigue_full"), L10n.getText("txt_ui_fatigue")));
                return;
            }
            MonoSingleton<DialogMenuManager>.instance.openShopMenu(ShopCategory.Item);
        }

        //------------------------ pets ------------------------
        /// <summary>
        /// Warns before a battle when an equipped pet is short of action points: out of points when
        /// checking the entry (continuous battle), at 3 or fewer (the caution mark) otherwise.
        /// </summary>
        public void petActivePointWarningPopup(bool isCheckEnterPoint, Action callback)
        {
            Account account = Account.instance;
            // A limit of 0 warns only for a pet with no points left, and a limit of 3 warns from
            // three points down. For example, a main pet at 2 points triggers the warning before a
            // normal battle but passes the entry check.
            int limit = isCheckEnterPoint ? 0 : 3;
            // Either equipped pet can trigger the warning; an empty slot never does.
            bool tired = (account.mainPet != null && account.mainPet.activePoint <= limit)
                || (account.subPet != null && account.subPet.activePoint <= limit);
            if (!tired)
            {
                // With no tired pet the callback runs at once. After the warning it runs only on
                // Yes, so No drops the action.
                callback();
                return;
            }
            MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_pet_activepoint_warning"), (MessageBoxAction action) =>
            {
                if (action == MessageBoxAction.Yes)
                {
                    callback();
                }
            });
        }

        public void petSlotBuyPopup(int slotLevel, Action<PetData> callback)
        {
            // The price is read from the property table by slot level, so level 2 reads
            // cost.pet.slot.2.
            uint cost = PropertyTable.getUint32("cost.pet.slot." + slotLevel);
            MonoSingleton<CommonPayBox>.instance.purchaseTextOnly(PaymentMethod.Cash, cost, L10n.getText("txt_ui_purchase_pet_slot"), L10n.getText("txt_ui_pet_slot"), (PaymentMessageBoxAction clickedType) =>
            {
                if (clickedType != PaymentMessageBoxAction.Ok)
                {
                    return;
                }
                // Cash is checked only after the player confirms. The price is charged locally
                // only once the server reports success, so a failed request leaves the balance
                // unchanged.
                if (!Account.instance.hasEnoughCash(cost))
                {
                    MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_cash"));
                    return;
                }
                Account account = Account.instance;
                MonoSingleton<SessionManager>.instance.buyPetSlot(account.id, (byte)slotLevel, (RequestResultCode requestResultCode, PublicResult value, Action retryCallback) =>
                {
                    if (!SessionManager.isOK(requestResultCode))
                    {
                        MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                        return;
                    }
                    pushGameConfigToUse(ConsumableItemType.Value.Cash, cost);
                    // The bought level is stored as the account's pet slot count.
                    account.setPetSlotCount((byte)slotLevel);
                    if (callback != null)
                    {
                        // Level 1 hands the caller the main pet, and any other level hands it the
                        // sub pet.
                        callback(slotLevel == 1 ? account.mainPet : account.subPet);
                    }
                });
            });
        }

        public void reqUsePetItem(PetId petId, ItemId itemId, Action callback)
        {
            // The callback runs only on success and is invoked without a null check, so one must
            // be given.
            MonoSingleton<SessionManager>.instance.usePetItem(Account.instance.id, petId, itemId, (RequestResultCode requestResultCode, PublicResult value, Action retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    callback();
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                }
            });
        }

        //------------------------ party ------------------------
        /// <summary>
        /// Sends the party when it differs from the saved copy; the callback runs once the server has it (the callers
        /// refresh their view themselves when nothing is sent).
        /// </summary>
        public void reqSetParty(PartyType partyType, Action callback, string from)
        {
            SupporterManager supporterManager = Singleton<SupporterManager>.instance;
            bool isNormal = PartyDef.isNormalParty(partyType);
            bool changed = isNormal ? supporterManager.isNormalPartyChanged(partyType) : supporterManager.isRaidPartyChanged(partyType);
            // Offline play also skips the send even when the party changed, and then the callback
            // is not run either.
            if (!changed || !MonoSingleton<GameManager>.instance.isOnline)
            {
                return;
            }
            // A normal party is cast to Party, while a raid party is used as returned.
            Party party = isNormal ? (Party)supporterManager.getNormalParty(partyType) : supporterManager.getRaidParty(partyType);
            MonoSingleton<SessionManager>.instance.setParty(Account.instance.id, partyType, party.getMemberCodes(), (RequestResultCode requestResultCode, PublicResult value, Action retryCallback) =>
            {
                if (!SessionManager.isOK(requestResultCode))
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    return;
                }
                // The update picks normal or raid by the same isNormal flag as the change test,
                // and it runs, with from passed along, before the callback.
                if (isNormal)
                {
                    supporterManager.updateNormalParties(partyType, true, from);
                }
                else
                {
                    supporterManager.updateRaidParties(partyType, true, from);
                }
                if (callback != null)
                {
                    callback();
                }
            });
        }

        //------------------------ compose ------------------------
        public void reqCompose(ItemGrade.Value grade, List<ComposeCardItem> selected, Action<ComposeResult> callback)
        {
            // Leaves the account untouched and passes the compose result to the callback, which
            // must be non-null.
            MonoSingleton<SessionManager>.instance.composeSupporter(Account.instance.id, grade, selected, (RequestResultCode requestResultCode, ComposeResult value, Action retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    callback(value);
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                }
            });
        }

        /// <summary>
        /// A full compose stack summons a supporter: the stack empties, the stones drop to the
        /// server's count and the new supporter joins the account.
        /// </summary>
        public void reqSupporterCompose(ItemGrade.Value grade, Action<DataCode.Value> callback)
        {
            Account account = Account.instance;
            MonoSingleton<SessionManager>.instance.summonComposeSupporter(account.id, grade, (RequestResultCode requestResultCode, ComposeSummonResult value, Action retryCallback) =>
            {
                if (!SessionManager.isOK(requestResultCode))
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    return;
                }
                // The server reports how many stones are left, and the difference from the local
                // count is removed. With 10 held and 7 reported, used is 3; a report of 10 or more
                // removes nothing.
                DataCode.Value stoneCode = ConsumableItemCode.getDataCode(MaterialItemType, NormalSummonStone);
                int used = account.inventory.getItemAmount(stoneCode) - value.summonStone;
                if (used > 0)
                {
                    account.inventory.decreaseAmount(stoneCode, used);
                }
                // The stack for this grade restarts at 0, and the summoned supporter, taken from
                // the result's item code, is added before the callback receives its code.
                account.setComposeStack(grade, 0);
                DataCode.Value supporterCode = (DataCode.Value)value.itemCode;
                account.addSupporter(supporterCode);
                callback(supporterCode);
            });
        }

        //------------------------ prefix scrolls ------------------------
        public void reqGetPrefixScrollList(Action callback)
        {
            MonoSingleton<SessionManager>.instance.getPrefixes(Account.instance.id, (RequestResultCode requestResultCode, PrefixList value, Action retryCallback) =>
            {
                if (!SessionManager.isOK(requestResultCode))
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    return;
                }
                // A null list from the server becomes an empty one, so the prefix inventory is
                // always rebuilt from a list.
                Account.instance.prefixInventory.GetPrefixScrollList(value.list != null ? value.list : new List<PrefixScroll>());
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public void reqSellPrefix(PrefixRankUp prefixRankUp, PrefixId prefixId)
        {
            MonoSingleton<SessionManager>.instance.sellPrefix(Account.instance.id, prefixId, (RequestResultCode requestResultCode, PrefixSellResult value, Action retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    // Selling changes no balance here; the result goes straight to the rank-up
                    // screen.
                    prefixRankUp.showSellResult(value);
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                }
            });
        }

        public void reqPromotePrefix(PrefixRankUpField field, List<PrefixId> resourceIds, PrefixData.Grade grade)
        {
            MonoSingleton<SessionManager>.instance.promotePrefix(Account.instance.id, resourceIds, grade, (RequestResultCode requestResultCode, PrefixRankupResult value, Action retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    // value.gold is the account's new total, so the gold header shows the
                    // difference. The account is updated before the field plays its effect.
                    setGoldwithUIEffect(value.gold);
                    field.showRankUpEffect(value);
                }
                else
                {
                    // On failure the field is unblocked before the error handling, so the player
                    // can act again.
                    field.setBlock(false);
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                }
            });
        }

        public void reqRerollPrefix(PrefixRankUpField field, PrefixId prefixId)
        {
            MonoSingleton<SessionManager>.instance.rerollPrefix(Account.instance.id, prefixId, (RequestResultCode requestResultCode, PrefixRerollResult value, Action retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    // value.cash is the cash total after the reroll, and setCashwithUIEffect shows
                    // it as the difference from the old balance.
                    setCashwithUIEffect(value.cash);
                    field.showRerollResult(value, prefixId);
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                }
            });
        }

        public void reqConfirmPromotedPrefix(PrefixRankUpField field, PrefixId prefixId)
        {
            MonoSingleton<SessionManager>.instance.confirmPrefix(Account.instance.id, prefixId, (RequestResultCode requestResultCode, PublicResult value, Action retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    // The field takes the promoted prefix only after the server confirms it.
                    field.setPromotedPrefix(prefixId);
                }
                else
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                }
            });
        }

        //------------------------ inventory expansion ------------------------
        public void expandEquipmentInvnetory(InventoryController controller, uint cost)
        {
            // SessionManager's expandEquipmentInventory is passed as the request. On success the
            // account's expand count rises before the controller redraws the inventory.
            expandInventory(cost, MonoSingleton<SessionManager>.instance.expandEquipmentInventory, () =>
            {
                Account.instance.addEquipExpandCount();
                controller.updateInventory();
            });
        }

        public void expandPrefixInvnetory(PrefixRankUp prefixRankUp, uint cost)
        {
            // Uses the same flow as the equipment bag, for the prefix bag on the rank-up screen.
            expandInventory(cost, MonoSingleton<SessionManager>.instance.expandPrefixInventory, () =>
            {
                Account.instance.addPrefixBagExpandCount();
                prefixRankUp.updateInventory();
            });
        }

        /// <summary>
        /// Pays the expansion in cash once the server has made it, then runs expanded.
        /// </summary>
        private void expandInventory(uint cost, Action<AccountId, Action<RequestResultCode, ExpandInventoryResult, Action>> request, Action expanded)
        {
            // cost only gates the request on the local balance. The amount charged afterwards is
            // the server's value.cost.
            if (!Account.instance.hasEnoughCash(cost))
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_cash"));
                return;
            }
            request(Account.instance.id, (RequestResultCode requestResultCode, ExpandInventoryResult value, Action retryCallback) =>
            {
                if (!SessionManager.isOK(requestResultCode))
                {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                    return;
                }
                // Cash is spent only after the server succeeds, and then expanded updates the
                // account count and the view.
                pushGameConfigToUse(ConsumableItemType.Value.Cash, value.cost);
                expanded();
            });
        }

        //------------------------ tutorial data ------------------------
        /// <summary>
        /// The data codes ('/'-separated) of the first step of the running tutorial category that
        /// lists any.
        /// </summary>
        public DataCode.Value[] getInputDataCodes(TutorialCategory category)
        {
            // Templates are scanned in order, and the loop stops once any codes are collected, so
            // only the first template with input codes contributes. A missing template list gives
            // an empty array.
            List<DataCode.Value> codes = new List<DataCode.Value>();
            List<TutorialTemplate> templates = getTutorialTemplates(category);
            for (int i = 0; templates != null && i < templates.Count && codes.Count == 0; i++)
            {
                string data = templates[i].entry.input_data_codes;
                if (string.IsNullOrEmpty(data))
                {
                    continue;
                }
                // Each '/'-separated part is trimmed and parsed, so "101/ 205" gives codes 101 and
                // 205. A part that is not an unsigned number makes uint.Parse throw.
                string[] parts = data.Split('/');
                for (int j = 0; j < parts.Length; j++)
                {
                    codes.Add((DataCode.Value)uint.Parse(parts[j].Trim()));
                }
            }
            return codes.ToArray();
        }

        public DataCode.Value getGetFirstInputDataCode(TutorialCategory category)
        {
            DataCode.Value[] codes = getInputDataCodes(category);
            // Returns Invalid when the step lists no input codes.
            return codes.Length > 0 ? codes[0] : DataCode.Value.Invalid;
        }

        public DataCode.Value getOutputDataCode(TutorialCategory category)
        {
            List<TutorialTemplate> templates = getTutorialTemplates(category);
            for (int i = 0; templates != null && i < templates.Count; i++)
            {
                // A value of 0 marks a template without an output code. The first non-zero code in
                // template order is returned, or Invalid when no template has one.
                if (templates[i].entry.output_data_code != 0)
                {
                    return (DataCode.Value)templates[i].entry.output_data_code;
                }
            }
            return DataCode.Value.Invalid;
        }

        List<TutorialTemplate> getTutorialTemplates(TutorialCategory category)
        {
            TutorialController controller = MonoSingleton<TutorialController>.instance;
            // Templates come from the tutorial table for the tutorial controller's current order
            // and the given category.
            return TutorialTable.instance.getTutorialTemplates((int)controller.currOrder, (int)category);
        }
    }
}
