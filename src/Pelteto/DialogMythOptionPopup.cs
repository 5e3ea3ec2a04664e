/*
 * Drives a Unity popup for the myth option held in slot 3 of an equipment item's options, with
 * three tabs: amplification, option change and option info. openMythOptionPopup stores the item
 * and its tooltip, resets the selection and shows the remembered tab. Tab buttons go through
 * updateContents, which switches the three panel objects and fills the visible one from static
 * data tables and account inventory. The selected template in _curOptionTemplate is shared by the
 * grid selection, setMaterial, the change request and the material tooltip buttons. Action buttons
 * confirm where needed, check materials and currency, then send a server request; a successful
 * callback writes the new option back into the item, deducts costs and refreshes the panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// MonoBehaviour behind the popup; public gev-prefixed methods are its button handlers and the
    /// remaining methods fill or update panels.
    /// </summary>
    public class DialogMythOptionPopup : MonoBehaviour
    {
        /// <summary>
        /// Local X offset given to the cost label while a gold cost is shown;
        /// setAmplificationInfoNull moves the label back to zero when the max text is shown
        /// instead.
        /// </summary>
        private const float initializeXpos = 13.0f;

        [SerializeField]
        private GridController gridCtrlr;
        [SerializeField]
        private UIScrollView scrollView;
        /// <summary>
        /// Groups the label and sprite references of the three panels so each set* method reaches
        /// its widgets through one field.
        /// </summary>
        [SerializeField]
        private MythOptionGUI guiLinker;
        /// <summary>
        /// Tooltip object shown by gevMaterial1 and gevMaterial2; both return early when it is not
        /// assigned.
        /// </summary>
        [SerializeField]
        private GameObject materialTooltip;
                
        /// <summary>
        /// Container grouping the GUI references for the addition, option change and option info
        /// panels.
        /// </summary>
        [Serializable]
        public class MythOptionGUI
        {
            public OptionAdditionGUI addition;
            public MythMaterialGUI optionChange;
            public MythOptionInfoGUI optioninfo;
        }

        public GUIHelpPage guiHelpPage;
        /// <summary>
        /// Starts with a no-op handler, so gevClose can invoke it without a null check even when
        /// nothing has subscribed.
        /// </summary>
        public event Action<string> eventClose = msg => { };

        /// <summary>
        /// Panel roots for the three tabs; updateContents keeps exactly one of them active for each
        /// handled tab value.
        /// </summary>
        public GameObject additionObject;
        public GameObject optionChangeObject;
        public GameObject optioninfoObject;

        /// <summary>
        /// Not reset by openMythOptionPopup, so the popup reopens on the tab last shown; the first
        /// opening shows EnhanceOption.
        /// </summary>
        private MythPopupTabType _tapType = MythPopupTabType.EnhanceOption;
        /// <summary>
        /// Created on the first help button press and reused afterwards.
        /// </summary>
        private HelpPage helpPage = null;
        private EquipmentItem _displayItem = null;
        private List<MythOptionTemplate> _mythOptionList = null;
        /// <summary>
        /// Grid entries built by setOption; cleared and rebuilt on every call, and walked by
        /// setSelectEffect to move the highlight.
        /// </summary>
        private List<MythOptionItem> _optionItemList = null;
        /// <summary>
        /// Template whose materials are currently displayed; set by selectedItem and setMaterial,
        /// cleared by initialization and setOption, and required by reqOptionChange and the
        /// material buttons.
        /// </summary>
        private MythOptionTemplate _curOptionTemplate = null;

        private ItemTooltip _curTooltip = null;

        /// <summary>
        /// A null item is ignored and leaves the previous item's state in place. The tooltip may be
        /// null; several paths check for that before using it.
        /// </summary>
        public void openMythOptionPopup(EquipmentItem item, ItemTooltip tooltip)
        {
            if(item == null)
            {
                return;
            }

            _displayItem = item;
            _curTooltip = tooltip;

            // Has to run before updateContents, because setOption clears and fills
            // _optionItemList, which is created here.
            initialization();

            updateContents(_tapType);
        }

        /// <summary>
        /// Subscribed to each grid entry's eventSelected in setOption; fills the change panel's
        /// materials for the chosen option and moves the highlight to it.
        /// </summary>
        public void selectedItem(MythOptionTemplate optionTemp)
        {
            if (optionTemp == null)
            {
                return;
            }

            _curOptionTemplate = optionTemp;
            setMaterial(optionTemp, guiLinker.optionChange);
            setSelectEffect(optionTemp.optionCode);
        }

        public void popupClose()
        {
            gameObject.SetActive(false);
        }
     

        #region Init Functions

        /// <summary>
        /// The list is created only once and then reused, so setOption can always call Clear on it.
        /// </summary>
        void initialization()
        {
            _curOptionTemplate = null;
            if (_optionItemList == null)
                _optionItemList = new List<MythOptionItem>();
        }

        #endregion        

        /// <summary>
        /// Records the tab first so the next opening returns to it. A value outside the three cases
        /// is still recorded, but no panel is switched or filled.
        /// </summary>
        void updateContents(MythPopupTabType tapType)
        {
            _tapType = tapType;
            switch (tapType)
            {
                case MythPopupTabType.ChangeOption:
                    optioninfoObject.SetActive(false);
                    additionObject.SetActive(false);
                    optionChangeObject.SetActive(true);
                    setOption();
                    break;

                case MythPopupTabType.EnhanceOption:
                    optioninfoObject.SetActive(false);
                    optionChangeObject.SetActive(false);
                    additionObject.SetActive(true);
                    setAmplificationInfo();
                    break;

                case MythPopupTabType.OptionInfo:
                    optioninfoObject.SetActive(true);
                    optionChangeObject.SetActive(false);
                    additionObject.SetActive(false);
                    setOptionInfo();
                    break;
            }
        }

        /// <summary>
        /// Fills the amplification panel: the current step line, the scroll state, and, if a next
        /// step exists, the next step, success chances, materials and gold cost; otherwise the max
        /// state. When the current code has no template, it returns before touching any label.
        /// </summary>
        void setAmplificationInfo()
        {
            // Slot 3 of the item's options holds the myth option code that every tab reads and
            // every successful request overwrites.
            DataCode.Value currentcode = _displayItem.options[3];

            MythOptionTemplate enhanceCurrenttemplate = BaseDataTable<MythOptionTable, MythOptionTemplate, DataCode.Value>.instance.getTemplate(currentcode);
            if (enhanceCurrenttemplate == null)
            {
                return;
            }

            string BuffCode = getBuffInfo(currentcode);

            guiLinker.addition.optionInfo.text = string.Format("{0}{1} : {2}\n", enhanceCurrenttemplate.additionRate,
                                                                                            L10n.getText("txt_ui_myth_amplification_step"),
                                                                                            BuffCode);

            // The scroll count is read again from the account on each call. This undoes the
            // minus-one preview written by enableScroll.
            guiLinker.addition.scrollAmount.text = Account.instance.getManaShard(ConsumableItemType.ManaShardType.BlessScroll).ToString();
            guiLinker.addition.scrollLabel.text = L10n.getText("txt_ui_deactivate");
            // reqAmplification reads this object's active state as the bless flag. Resetting it
            // here means every panel refresh turns the scroll off.
            guiLinker.addition.scrollActive.SetActive(false);

            MythOptionTemplate nextTemplate = BaseDataTable<MythOptionTable, MythOptionTemplate, DataCode.Value>.instance.getNextTemplateGroup(currentcode);
            if (nextTemplate == null)
            {
                setAmplificationInfoNull();
            }
            else
            {
                // The enhance table is keyed by the current step's additionRate cast to a code, so
                // the success chance depends on the step being left. For example, an item at step
                // 2 looks up enhance code 2.
                MythOptionEnhanceTemplate enhancetemplate = BaseDataTable<MythOptionEnhanceTable, MythOptionEnhanceTemplate, DataCode.Value>.instance.getTemplate((DataCode.Value)(int)enhanceCurrenttemplate.additionRate);
                if (enhancetemplate == null)
                {
                    setAmplificationInfoNull();
                    return;
                }

                string NextBuffCode = getBuffInfo((DataCode.Value)(int)nextTemplate.optionCode);

                guiLinker.addition.nextOptionInfo.text = string.Format("{0}{1} : {2}\n", nextTemplate.additionRate,
                                                                                            L10n.getText("txt_ui_myth_amplification_step"),
                                                                                         NextBuffCode);

                guiLinker.addition.nextOptionArrow.SetActive(true);

                // Base success chance of the step. addChance below shows the item's revisionPoint,
                // which the amplification response updates.
                guiLinker.addition.chance.text = string.Format("{0}%", enhancetemplate.enhanceRate.ToString());

                guiLinker.addition.addChance.text = string.Format("{0}%", _displayItem.revisionPoint.ToString());

                // setMaterial also stores nextTemplate in _curOptionTemplate, so on this tab the
                // material tooltip buttons show the next step's materials.
                this.setMaterial(nextTemplate, guiLinker.addition.material);

                guiLinker.addition.goldCostIcon.SetActive(true);
                guiLinker.addition.material.cost.text = L10n.toIntString(nextTemplate.goldCost.ToString());
                guiLinker.addition.material.cost.transform.localPosition = new Vector3(initializeXpos, 0, 0);
                guiLinker.addition.goldCostButton.enabled = true;
            }
        }

        /// <summary>
        /// Lists every template in the current option's group, one line per step, each with its
        /// additionRate, the step label and the buff description, joined into one text.
        /// </summary>
        void setOptionInfo()
        {
            DataCode.Value currentcode = _displayItem.options[3];
            MythOptionTemplate template = BaseDataTable<MythOptionTable, MythOptionTemplate, DataCode.Value>.instance.getTemplate(currentcode);
            // Code 0 is treated as no option; the method then returns and the info label keeps its
            // previous text.
            if ((int)currentcode == 0 || template == null)
            {
                return;
            }

            string optionInfo = string.Empty;

            List<MythOptionTemplate> templatelist = BaseDataTable<MythOptionTable, MythOptionTemplate, DataCode.Value>.instance.getTemplateGroup(currentcode);
            for(int i = 0; i < templatelist.Count; i++)
            {
                string BuffCode = getBuffInfo((DataCode.Value)(int)templatelist[i].optionCode);

                optionInfo += string.Format("{0}{1} : {2}\n", templatelist[i].additionRate,
                                                                                            L10n.getText("txt_ui_myth_amplification_step"),
                                                                                            BuffCode);
            }
            guiLinker.optioninfo.info.text = optionInfo; 
        }

        /// <summary>
        /// Rebuilds the option change grid from all templates that fit the item's equip category
        /// and are base steps. It then preselects the first option outside the current group and
        /// shows the fixed cash cost.
        /// </summary>
        void setOption()
        {
            IEnumerator iterator = BaseDataTable<MythOptionTable, MythOptionTemplate, DataCode.Value>.instance.templates.GetEnumerator();
            gridCtrlr.removeAllItem();
            _optionItemList.Clear();
            // The selection is cleared before the grid is rebuilt. If no entry gets clicked below,
            // it stays null and reqOptionChange does nothing.
            _curOptionTemplate = null;
            
            var currentCode = _displayItem.options[3];
            MythOptionTemplate template = BaseDataTable<MythOptionTable, MythOptionTemplate, DataCode.Value>.instance.getTemplate(currentCode);
            // Without a template for the current code the grid stays empty, because the group
            // comparison below needs it.
            if (template == null)
            {
                return;
            }
            
            while (iterator.MoveNext())
            {
                var optionTemplate = iterator.Current as MythOptionTemplate;
                if (optionTemplate == null)
                    continue;

                // Drops templates whose equip category does not match the item; see
                // compareEquipType.
                if (false == compareEquipType(optionTemplate.equipCategory))
                {
                    continue;
                }

                // Only entries with additionRate 0 are offered, so changing an option always lands
                // on a group's base step.
                if (optionTemplate.additionRate != 0)
                {
                    continue;
                }

                GameObject ItemObj = gridCtrlr.addItem(false);

                MythOptionItem optionItem = ItemObj.GetComponent<MythOptionItem>();
                optionItem.eventSelected += this.selectedItem;

                // Options from the same group as the current one are flagged as the previous
                // option; the preselection loop below skips them.
                if (optionTemplate.groupId == template.groupId)
                {
                    optionItem._prevOption = true;
                }
                else
                {
                    optionItem._prevOption = false;
                }

                optionItem.setItem(optionTemplate);

                _optionItemList.Add(optionItem);
            }

            // Clicks the first entry that is not the current option, so the panel opens with
            // another option selected. If every entry shares the current group, nothing is
            // clicked.
            for (int i = 0; i < _optionItemList.Count; i++)
            {
                if (false == _optionItemList[i]._prevOption)
                {
                    _optionItemList[i].gevClicked();
                    break;
                }
            }

            gridCtrlr.reposition();

            // Uses the same property key that reqOptionChange compares against the account's cash.
            guiLinker.optionChange.cost.text = L10n.toIntString(PropertyTable.getUint32("cost.gear.transcend.option.change.cash").ToString());
        }

        /// <summary>
        /// Maps a template category to a slot test on the displayed item: 1 uses isWeapon, 2
        /// isGear, 3 isAccessory. Any other value excludes the template; for example, category 4
        /// never appears in the grid.
        /// </summary>
        bool compareEquipType(uint type)
        {
            switch (type)
            {
                case  1:
                    return EquipSlot.isWeapon(_displayItem.equipType);
                case 2:
                    return EquipSlot.isGear(_displayItem.equipType);
                case 3:
                    return EquipSlot.isAccessory(_displayItem.equipType);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Shows each material's icon and an owned/required label, coloured red when short. For
        /// example, owning 3 of 5 shows "3/5" in red, while owning 5 of 5 shows white, because the
        /// shortage test is strict.
        /// </summary>
        void setMaterial(MythOptionTemplate template, MythMaterialGUI materialgui)
        {
            _curOptionTemplate = template;

            materialgui.materialSprite1.spriteName = ContentHelper.Item.getIconName((DataCode.Value)(int)template.additionMaterial1);
            materialgui.materialSprite2.spriteName = ContentHelper.Item.getIconName((DataCode.Value)(int)template.additionMaterial2);

            int owMaterialAmount1 = getManaShard((DataCode.Value)(int)template.additionMaterial1);
            int owMaterialAmount2 = getManaShard((DataCode.Value)(int)template.additionMaterial2);

            Color color1 = isShortageMaterial1(template) ? Color.red : Color.white;
            Color color2 = isShortageMaterial2(template) ? Color.red : Color.white;

            materialgui.materialAmount1.text = ContentHelper.Etc.changeNormalColor(string.Format("{0}/{1}", owMaterialAmount1, template.materialAmount1.ToString()), color1);
            materialgui.materialAmount2.text = ContentHelper.Etc.changeNormalColor(string.Format("{0}/{1}", owMaterialAmount2, template.materialAmount2.ToString()), color2);
        }

        /// <summary>
        /// Passes the code to every entry; each entry decides by itself whether to show or hide its
        /// highlight.
        /// </summary>
        void setSelectEffect(uint code)
        {
            for (int i = 0; i < _optionItemList.Count; i++)
            {
                _optionItemList[i].enableSelectEffect(code);
            }
        }

        int getManaShard(DataCode.Value code)
        {
            return Account.instance.getManaShard(code);
        }

        /// <summary>
        /// Resolves a myth option code to text in two lookups: the equip option table gives a buff
        /// label, the buff table resolves that label, and the buff code's localized description is
        /// returned.
        /// </summary>
        string getBuffInfo(DataCode.Value mythoptioncode)
        {
            EquipOptionTemplate buffTemp = BaseDataTable<EquipOptionTable, EquipOptionTemplate, DataCode.Value>.instance.getTemplate(mythoptioncode);
            BuffTemplate template = BaseDataTable<BuffTable ,BuffTemplate ,DataCode.Value>.instance.getTemplateByLabel(buffTemp.entry.buff_code);

            return L10n.getDataCodeDesc(template.buffCode);
        }

        /// <summary>
        /// Max state for an item with no next step: clears the next step's texts and materials,
        /// hides the arrow and gold icon, shows the max text at zero offset and disables the gold
        /// button.
        /// </summary>
        void setAmplificationInfoNull()
        {
            guiLinker.addition.nextOptionInfo.text =  string.Empty;
            guiLinker.addition.nextOptionArrow.SetActive(false);
            guiLinker.addition.chance.text = string.Empty;
            guiLinker.addition.addChance.text = string.Empty;
            guiLinker.addition.material.materialSprite1.spriteName = string.Empty;
            guiLinker.addition.material.materialSprite2.spriteName = string.Empty;
            guiLinker.addition.material.materialAmount1.text = string.Empty;
            guiLinker.addition.material.materialAmount2.text = string.Empty; ;
            guiLinker.addition.goldCostIcon.SetActive(false);
            guiLinker.addition.material.cost.text = L10n.getText("txt_ui_max");
            guiLinker.addition.material.cost.transform.localPosition = Vector.zero3;
            guiLinker.addition.goldCostButton.enabled = false;
        }

        /// <summary>
        /// Toggles the bless scroll on the amplification panel. With zero scrolls it shows a
        /// message and changes nothing, whichever direction was asked for.
        /// </summary>
        void enableScroll(bool enable)
        {
            int scrollAmount = Account.instance.getManaShard(ConsumableItemType.ManaShardType.BlessScroll);

            if (scrollAmount <= 0)
            {
                CommonMessageBox.instance.showOk(L10n.getText("txt_ui_myth_haveno_scroll"), null);
                return;
            }

            // Enabling needs a next step and a Yes answer. It only changes the display: the count
            // is shown minus one, the chance shows 100%, and the flag object that reqAmplification
            // reads is activated.
            if (enable == true)
            {
                if (canNextAmplification(_displayItem.options[3]))
                {
                    CommonMessageBox.instance.showYesNo(L10n.getText("txt_ui_myth_active_scroll"), (result) =>
                    {
                        if (result == MessageBoxAction.Yes)
                        {
                            guiLinker.addition.scrollAmount.text = (scrollAmount - 1).ToString();
                            guiLinker.addition.scrollLabel.text = L10n.getText("txt_ui_activated");
                            guiLinker.addition.chance.text = "100%";
                            guiLinker.addition.scrollActive.SetActive(enable);
                        }
                    });
                }
            }
            else
            {
                // Disabling rebuilds the panel, and setAmplificationInfo deactivates the scroll
                // flag and restores the real count.
                setAmplificationInfo();
            }
        }

        /// <summary>
        /// Code 0 is how a response marks an unused material slot, so it is skipped. Otherwise the
        /// owned count minus curAmount is passed on; for example, 10 owned and 3 given passes 7 to
        /// decreaseManaShard.
        /// </summary>
        void decreaseMaterial(DataCode.Value code, int curAmount)
        {
            if((int)code == 0)
            {
                return;
            }

            int ornCnt = Account.instance.getManaShard(code);
            int remainCnt = ornCnt - curAmount;

            Account.instance.decreaseManaShard(code, remainCnt);
        }

        /// <summary>
        /// True exactly when the table has a next step for the code. Used to gate both the scroll
        /// toggle and the amplification request.
        /// </summary>
        bool canNextAmplification(DataCode.Value code)
        {
            MythOptionTemplate nextTemplate = BaseDataTable<MythOptionTable, MythOptionTemplate, DataCode.Value>.instance.getNextTemplateGroup(code);

            if (nextTemplate == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Short only when the required amount is strictly greater than what the account owns;
        /// equal counts as enough. isShortageMaterial2 applies the same rule to the second
        /// material.
        /// </summary>
        bool isShortageMaterial1(MythOptionTemplate template)
        {
            int owMaterialAmount1 = getManaShard((DataCode.Value)(int)template.additionMaterial1);
            if (template.materialAmount1 > owMaterialAmount1)
            {
                return true;
            }
            return false;
        }

        bool isShortageMaterial2(MythOptionTemplate template)
        {
            int owMaterialAmount2 = getManaShard((DataCode.Value)(int)template.additionMaterial2);
            if (template.materialAmount2 > owMaterialAmount2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Passed as the completion callback of the tooltip's success and fail effects; refreshes
        /// the tooltip when present and rebuilds the amplification panel from the item's updated
        /// state.
        /// </summary>
        void AmplificationResult()
        {
            if(_curTooltip != null)
            {
                _curTooltip.inventorySlotUpdate(true);
                _curTooltip.updateItemInfo(_displayItem);
            }
            
            setAmplificationInfo();
        }

        /// <summary>
        /// Guards run in order: a selection exists, no effect is playing, both materials suffice,
        /// cash covers the configured cost. Only then is the change request sent for the selected
        /// option code.
        /// </summary>
        void reqOptionChange()
        {
            if (_curOptionTemplate == null)
            {
                return;
            }

            // Blocks a new request while a result effect plays, since that effect's callback will
            // refresh the panel.
            if (_curTooltip.mythOptionEffect.isPlaying == true)
            {
                return;
            }

            if (isShortageMaterial1(_curOptionTemplate) || isShortageMaterial2(_curOptionTemplate))
            {
                CommonMessageBox.instance.showOk(L10n.getText("txt_ui_myth_cant_material_shortage"), null);
                return;
            }

            if (Account.instance.cash < PropertyTable.getUint32("cost.gear.transcend.option.change.cash"))
            {
                CommonMessageBox.instance.showOk(L10n.getText("txt_prefix_not_enough_cash"), null);
                return;
            }

            SessionManager.instance.mythChangeOption(Account.instance.id, _displayItem.itemId, (int)_curOptionTemplate.optionCode, (requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    // The server's returned option code replaces the local one, so every panel
                    // reads the new option from here on.
                    _displayItem.options[3] = (DataCode.Value)value.option;

                    // value.cash is treated as the amount spent: it is subtracted from the current
                    // cash and the remainder is pushed as the new cash value.
                    var cash = Account.instance.cash - value.cash;
                    ContentManager.instance.pushGameConfigToUse(ConsumableItemType.Value.Cash, (uint)cash);

                    if (_curTooltip != null)
                    {
                        _curTooltip.inventorySlotUpdate(true);
                        _curTooltip.updateItemInfo(_displayItem);
                        // The effect's completion runs AmplificationResult, which rebuilds the
                        // amplification panel even when the change tab is the one shown.
                        _curTooltip.playOptionSuccessEffect(AmplificationResult);
                    }

                    decreaseMaterial((DataCode.Value)(int)value.materialCode1, value.materialCount1);
                    decreaseMaterial((DataCode.Value)(int)value.materialCode2, value.materialCount2);
                    // Rebuilds the grid so the previous-option flags and the preselection reflect
                    // the newly applied option.
                    setOption();
                }
                else
                {
                    // Failure handling, including any retry, is handed to the session manager
                    // together with the retry callback.
                    SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                }
            });
        }

        /// <summary>
        /// Guards: an item exists, a next step exists, no effect is playing, the next step's
        /// materials and gold suffice. The request carries the bless flag, and the server decides
        /// whether the step succeeds.
        /// </summary>
        void reqAmplification()
        {
            if (_displayItem == null)
            {
                return;
            }

            if (false == canNextAmplification(_displayItem.options[3]))
            {
                return;
            }

            if (_curTooltip.mythOptionEffect.isPlaying == true)
            {
                return;
            }

            MythOptionTemplate nextTemplate = BaseDataTable<MythOptionTable, MythOptionTemplate, DataCode.Value>.instance.getNextTemplateGroup(_displayItem.options[3]);

            if (isShortageMaterial1(nextTemplate) || isShortageMaterial2(nextTemplate))
            {
                CommonMessageBox.instance.showOk(L10n.getText("txt_ui_myth_cant_material_shortage"), null);
                return;
            }

            if (Account.instance.gold < nextTemplate.goldCost)
            {
                CommonMessageBox.instance.showOk(L10n.getText("txt_msg_not_enough_gold"), null);
                return;
            }

            // Captured before the request, so the callback deducts the scroll according to the
            // state at send time even if the toggle changes later.
            int isbless = guiLinker.addition.scrollActive.activeSelf ? 1 : 0;
            Account account = Account.instance;

            SessionManager.instance.mythAmplification(account.id, _displayItem.itemId, isbless, 
                (requestResultCode, value, retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode))
                {
                    if (_curTooltip != null)
                    { 
                        // A nonzero result plays the success effect and zero plays the fail
                        // effect; both finish through AmplificationResult.
                        if(value.result != 0)
                        {
                            _curTooltip.playOptionSuccessEffect(AmplificationResult);
                        }
                        else
                        {
                            _curTooltip.playOptionFailEffect(AmplificationResult);
                        }
                    }
                    // The returned option and revision point are stored whether or not a tooltip
                    // exists, since the panels read them from the item.
                    _displayItem.options[3] = (DataCode.Value)value.option;
                    _displayItem.revisionPoint = value.point;

                    // The returned gold is passed as the new amount, cast to uint.
                    ContentManager.instance.setGoldwithUIEffect((uint)value.gold);
                    decreaseMaterial((DataCode.Value)(int)value.materialCode1, value.materialCount1);
                    decreaseMaterial((DataCode.Value)(int)value.materialCode2, value.materialCount2);
                    // The bless scroll is deducted only when it was active at send time.
                    if (isbless == 1)
                    {
                        decreaseMaterial((DataCode.Value)(int)value.blessCode, value.blessCount);
                    }
                }
                else
                {
                    SessionManager.instance.requestErrorAction(requestResultCode, retryCallback);
                }
            });
        }

        #region Button Events

        /// <summary>
        /// Ignored while a result effect plays. It only raises eventClose with a null message;
        /// deactivating the popup is left to popupClose.
        /// </summary>
        public void gevClose()
        {
            if (_curTooltip.mythOptionEffect.isPlaying == true)
            {
                return;
            }
            eventClose.Invoke(null);
        }

        public void gevAdditionTab()
        {
            updateContents(MythPopupTabType.EnhanceOption);
        }

        public void gevOptionChangeTab()
        {
            updateContents(MythPopupTabType.ChangeOption);
        }

        public void gevOptioninfoTab()
        {
            updateContents(MythPopupTabType.OptionInfo);
        }

        /// <summary>
        /// Asks for confirmation; the change request is sent only on Yes.
        /// </summary>
        public void gevOptionChange()
        {
            CommonMessageBox.instance.showYesNo(L10n.getText("txt_ui_myth_amplification_notice"), (result) =>
            {
                if (result == MessageBoxAction.Yes)
                {
                    reqOptionChange();
                }
            });
        }

        /// <summary>
        /// Requests the opposite of the current scroll flag state.
        /// </summary>
        public void gevScroll()
        {
            bool enable = guiLinker.addition.scrollActive.activeSelf;
            enableScroll(!enable);
        }

        public void gevAmplification()
        {
            reqAmplification();
        }

        /// <summary>
        /// The first press loads the prefab, adds it under addRoot, caches its HelpPage and starts
        /// the mythItem category at page 0. Later presses reset to page 0 and reactivate it. If
        /// adding the child fails, the field stays null and the next press tries again.
        /// </summary>
        public void gevHelpPage()
        {
            if (null == helpPage)
            {
                var newPrefab = ResourceManager.instance.loadTutorialPrefab(guiHelpPage.prefabName);
                GameObject helpPageObj = NGUITools.AddChild(guiHelpPage.addRoot, newPrefab);

                if (null != helpPageObj)
                {
                    helpPage = helpPageObj.GetComponent<HelpPage>();
                    helpPage.initialize(Protocol.TutorialCategory.mythItem, 0);
                }
            }
            else
            {
                helpPage.setStartPage(0);
                helpPage.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Shows the first material of _curOptionTemplate, which is either the selected change
        /// option or the next amplification step, whichever was set last. gevMaterial2 does the
        /// same for the second material.
        /// </summary>
        public void gevMaterial1()
        {
            if(materialTooltip == null || _curOptionTemplate == null)
            {
                return;
            }

            materialTooltip.SetActive(true);
            var code = (DataCode.Value)(int)_curOptionTemplate.additionMaterial1;

            ItemTooltip tooltip = materialTooltip.GetComponent<ItemTooltip>();
            tooltip.display(new ConsumableItem(code), null, Account.instance.activeAvatar, TooltipSource.CharacterSlot);
        }

        public void gevMaterial2()
        {
            if (materialTooltip == null || _curOptionTemplate == null)
            {
                return;
            }

            materialTooltip.SetActive(true);
            var code = (DataCode.Value)(int)_curOptionTemplate.additionMaterial2;

            ItemTooltip tooltip = materialTooltip.GetComponent<ItemTooltip>();
            tooltip.display(new ConsumableItem(code), null, Account.instance.activeAvatar, TooltipSource.CharacterSlot);
        }

        #endregion
    }

    /// <summary>
    /// Material widgets, used both by the option change panel and inside the addition panel.
    /// </summary>
    [Serializable]
    public class MythMaterialGUI
    {
        public UISprite materialSprite1;
        public UISprite materialSprite2;
        public UILabel materialAmount1;
        public UILabel materialAmount2;
        public UILabel cost;
    }

    [Serializable]
    public class MythOptionInfoGUI
    {
        public UILabel info;
    }

    /// <summary>
    /// Widgets of the amplification panel, filled by setAmplificationInfo and cleared by
    /// setAmplificationInfoNull.
    /// </summary>
    [Serializable]
    public class OptionAdditionGUI
    {
        public UILabel optionInfo;
        public UILabel nextOptionInfo;
        public UILabel chance;
        public UILabel addChance;
        public UILabel scrollAmount;
        public UILabel scrollLabel;

        public UIButton goldCostButton;
        public GameObject goldCostIcon;
        /// <summary>
        /// Its active state is the bless scroll flag that is sent with the amplification request.
        /// </summary>
        public GameObject scrollActive;
        public GameObject nextOptionArrow;

        public MythMaterialGUI material;
    }
}
