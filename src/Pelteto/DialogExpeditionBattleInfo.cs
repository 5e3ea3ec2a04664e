/*
 * Runs a battle-entry dialog shared by expedition event battles and hidden stage battles. A caller
 * first picks the mode with openHiddenStage or openExpedition, which store the stage scene code
 * and refresh the view. onActivateDialogMenu refreshes again only while a mode is set, and
 * closeDialogMenu clears it. The Start button passes through Account.checkMaxAmountAllProperties,
 * asks for confirmation when the raid party has Invalid slots, saves the auto-skill choice and
 * then runs the inventory check before launching. Expedition battles go through a server request;
 * hidden stages either request a start or play directly when offline.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using Pelteto;
using Pelteto.Protocol;
using UnityEngine.Events;

namespace Pelteto
{
    public class DialogExpeditionBattleInfo : DialogBase
    {
        public delegate void dClickRaidParty(bool setRaidParty);

        [SerializeField]
        private DialogRaidParty dialogRaidParty;

        [SerializeField]
        private GHIExpeditionBattleInfo guiLinker;

        [SerializeField]
        private PartySelectPopupList partySelectPopup;

        /// <summary>
        /// Objects shown or hidden together on Awake according to PropertyTable.enablePetContent.
        /// </summary>
        [SerializeField]
        private GameObject[] enablePetContent;

        /// <summary>
        /// Indicator shown when the main or sub pet has 3 or fewer active points.
        /// </summary>
        [SerializeField]
        private GameObject petCautionAP;

        public DialogExpeditionBattleInfo.dClickRaidParty eventClicked;

        /// <summary>
        /// None means no target is chosen. It is set by the open methods and reset on close, and it
        /// selects the auto-skill key, the title source and the start path.
        /// </summary>
        private ExpeditionBattleType _battleType;
        /// <summary>
        /// Scene code of the stage to fight. For hidden stages it is the code passed in; for
        /// expeditions it is read from the expedition template.
        /// </summary>
        private DataCode.Value _selectedStageCode;
        private Expedition _itemData;
        /// <summary>
        /// One-based: openExpedition reads events[index - 1], so index 1 refers to events[0].
        /// </summary>
        private sbyte _battleEventIndex;
        /// <summary>
        /// Party shown by the dialog. Each refresh reloads it from SupporterManager, selectParty
        /// changes it, and it is committed back to SupporterManager only in tryBattleStart.
        /// </summary>
        private PartyType _currentParty;

        private void Awake()
        {
            // Only the array is null-checked; each element must be assigned.
            if (enablePetContent != null)
            {
                for (int i = 0; i < enablePetContent.Length; ++i)
                {
                    enablePetContent[i].SetActive(PropertyTable.enablePetContent);
                }
            }
        }

        public override void onActivateDialogMenu()
        {
            base.onActivateDialogMenu();

            init(L10n.getText("txt_ui_expedition_event_battle"), this.gameObject);

            // With no open call since the last close there is no stage code to show, so the
            // refresh is skipped.
            if (_battleType != ExpeditionBattleType.None)
            {
                updateContents();
            }

            // The pet warning is refreshed on every activation, whatever the mode.
            updatePetCautionAPFlag();
        }

        public override void revertPartyInfo()
        {
            base.revertPartyInfo();

            dialogRaidParty.resetParty();
        }

        public override void closeDialogMenu()
        {
            base.closeDialogMenu();

            // The next activation will not refresh contents until an open method sets a mode
            // again.
            _battleType = ExpeditionBattleType.None;
        }

        public void openHiddenStage(DataCode.Value sceneCode)
        {
            _battleType = ExpeditionBattleType.HiddenStageBattle;

            _selectedStageCode = sceneCode;

            updateContents();
        }

        public void openExpedition(Expedition itemData, sbyte battleEventIndex)
        {
            _battleType = ExpeditionBattleType.ExpeditionBattle;

            _itemData = itemData;
            _battleEventIndex = battleEventIndex;

            ExpeditionTemplate template = BaseDataTable<ExpeditionTable, ExpeditionTemplate, DataCode.Value>.instance.getTemplate((DataCode.Value)itemData.expeditionCode);

            // battleEventIndex must be at least 1, because an index of 0 would read position -1.
            ExpeditionEventType type = itemData.events[battleEventIndex - 1].type;

            // Battle1, Battle2 and Battle3 map to stage_1, stage_2 and stage_3; any other event
            // type falls back to stage_1.
            switch(type)
            {
                case ExpeditionEventType.Battle1:
                    _selectedStageCode = (DataCode.Value)(int)template.entry.stage_1;
                    break;
                case ExpeditionEventType.Battle2:
                    _selectedStageCode = (DataCode.Value)(int)template.entry.stage_2;
                    break;
                case ExpeditionEventType.Battle3:
                    _selectedStageCode = (DataCode.Value)(int)template.entry.stage_3;
                    break;
                default:
                    _selectedStageCode = (DataCode.Value)(int)template.entry.stage_1;
                    break;
            }

            updateContents();
        }

        private void updateContents()
        {
            uiUpdate();

            // The party is re-read on every refresh, so a party picked earlier but never committed
            // is discarded.
            _currentParty = Singleton<SupporterManager>.instance.selectedRaidPartyType;

            dialogRaidParty.setGroup(_currentParty);

            uint autoSkillCost = PropertyTable.autoSkillCost;
            guiLinker.autoSkillCost.text = autoSkillCost.ToString();
            // Any mode other than ExpeditionBattle uses the HiddenStage preference key.
            AutoValueType targetType = _battleType == ExpeditionBattleType.ExpeditionBattle ? AutoValueType.Expedition : AutoValueType.HiddenStage;
            // The toggle starts on only when the saved preference is on and enoughGold accepts the
            // auto-skill cost.
            bool isAutoSkillValue = isUseAutoSkill(targetType) && enoughGold(autoSkillCost);

            guiLinker.autoSkillToggle.Set(isAutoSkillValue, true);

            SceneTemplate sceneTemplate = BaseDataTable<SceneTable, SceneTemplate, DataCode.Value>.instance.getTemplate(_selectedStageCode);

            guiLinker.monsterName.text = L10n.getDataCodeName(sceneTemplate.bossNpcCode);
            guiLinker.monsterImage.mainTexture = MonoSingleton<ResourceManager>.instance.loadRaidTexture(sceneTemplate.entry.admission_bg_texture);

            // Expedition titles use the stage name and hide the fatigue cost. Hidden stage titles
            // come from the hidden stage template found by scene code, and the scene's fatigue
            // cost is shown.
            if(_battleType == ExpeditionBattleType.ExpeditionBattle)
            {
                guiLinker.title.text = L10n.getDataCodeName(_selectedStageCode);
                guiLinker.enterFatigueIcon.gameObject.SetActive(false);
            }
            else if(_battleType == ExpeditionBattleType.HiddenStageBattle)
            { 
                HiddenStageTemplate template = BaseDataTable<HiddenStageTable, HiddenStageTemplate, DataCode.Value>.instance.getTemplateBySceneCode(_selectedStageCode);
                guiLinker.title.text = L10n.getDataCodeName(template.hiddenStageCode);

                guiLinker.enterFatigueIcon.gameObject.SetActive(true);
                guiLinker.enterFatigueCostLabel.text = sceneTemplate.enterFatigueCost.ToString();
            }

            partySelectPopup.setPartyType(_currentParty);
            // Registers selectParty so that choices made in the popup update _currentParty and the
            // party view.
            partySelectPopup.setSelectParty(selectParty);
        }

        private void tryExpeditionEventBattle()
        {
            // The start request is issued from the callback passed to the pet active-point
            // warning.
            MonoSingleton<ContentManager>.instance.petActivePointWarningPopup(false, () =>
            {
                // The party is sent as its enum value mod 10 cast to a byte; a value of 12, for
                // example, would be sent as 2.
                MonoSingleton<SessionManager>.instance.
                    startExpeditionEventBattle(Singleton<Account>.instance.id, _itemData.expeditionKey, _battleEventIndex, Singleton<Account>.instance.activeAvatar.id,
                        guiLinker.autoSkillToggle.value,
                        (byte)((int)Singleton<SupporterManager>.instance.selectedRaidPartyType % 10), (RequestResultCode requestResultCode, ExpeditionEventBattleStartInfo value, System.Action retryCallback) =>
                        {
                            // On success, the scene code, key and event number used to play come
                            // from the server response rather than from local fields. Otherwise
                            // the error action receives the retry callback.
                            if (SessionManager.isOK(requestResultCode))
                            {
                                MonoSingleton<GameManager>.instance.isHiddenStage = false;

                                Singleton<Account>.instance.setInGamePet(value.pet);

                                MonoSingleton<GameManager>.instance.playGame(value.sceneDataCode, value.expeditionKey, value.eventNumber, guiLinker.autoSkillToggle.value);
                            }
                            else
                            {
                                MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                            }
                        }
                    );
            });
            
        }

        private void tryBattleStart()
        {
            // Commits the displayed party before either path, with the same "ExpeditionBattle" tag
            // for both modes.
            Singleton<SupporterManager>.instance.selectRaidParty(_currentParty, null, "ExpeditionBattle");

            if (_battleType == ExpeditionBattleType.ExpeditionBattle)
            {
                // This path runs checkFullInvenAndRun a second time, here around the server
                // request; startBattle already ran it once.
                MonoSingleton<GameManager>.instance.checkFullInvenAndRun(tryExpeditionEventBattle);
            }
            else
            {
                // The code and auto-skill flag are stored on GameManager first, so both the online
                // request and offline play read the same values.
                MonoSingleton<GameManager>.instance.hiddenStageCode = this._selectedStageCode;
                MonoSingleton<GameManager>.instance.useAutoSkillHiddenStage = guiLinker.autoSkillToggle.value;

                if (MonoSingleton<GameManager>.instance.isOnline)
                {
                    MonoSingleton<GameManager>.instance.reqStartHiddenStage();
                }
                else
                {
                    MonoSingleton<GameManager>.instance.playGame(MonoSingleton<GameManager>.instance.hiddenStageCode, MonoSingleton<GameManager>.instance.useAutoSkillHiddenStage, TeamType.none);
                }
            }
        }

        /// <summary>
        /// Checks SupporterManager's current raid party rather than _currentParty. It returns true
        /// on the first Invalid slot and false for an empty member list.
        /// </summary>
        private bool hasInvalidRaidParty()
        {
            RaidParty currentRaidParty = Singleton<SupporterManager>.instance.getCurrentRaidParty();

            DataCode.Value[] memberCodes = currentRaidParty.getMemberCodes();

            for (int i = 0; i < memberCodes.Length; ++i)
            {
                if (memberCodes[i] == DataCode.Value.Invalid)
                {
                    return true;
                }
            }

            return false;
        }

        private void startBattle()
        {
            // Saves the toggle state as the preference for the current mode; with None nothing is
            // saved.
            if (_battleType == ExpeditionBattleType.ExpeditionBattle)
            {
                setAutoSkill(AutoValueType.Expedition, guiLinker.autoSkillToggle.value);
            }
            else if (_battleType == ExpeditionBattleType.HiddenStageBattle)
            {
                setAutoSkill(AutoValueType.HiddenStage, guiLinker.autoSkillToggle.value);
            }

            MonoSingleton<GameManager>.instance.checkFullInvenAndRun(tryBattleStart);
        }

        private void selectParty(PartyType partyType)
        {
            _currentParty = partyType;
            dialogRaidParty.setGroup(_currentParty);
        }

        private void updatePetCautionAPFlag()
        {
            bool needWarning = false;

            if (Singleton<Account>.instance.mainPet != null)
            {
                // The threshold is inclusive: 3 active points warns and 4 does not. Either pet can
                // raise the warning, and with no pets the indicator stays hidden.
                needWarning |= Singleton<Account>.instance.mainPet.activePoint <= 3;
            }

            if (Singleton<Account>.instance.subPet != null)
            {
                needWarning |= Singleton<Account>.instance.subPet.activePoint <= 3;
            }

            petCautionAP.SetActive(needWarning);
        }

        #region UI Callback
        public void gevStart()
        {
            // Does nothing when DialogMenuManager has no instance.
            if (!MonoSingleton<DialogMenuManager>.hasInstance())
            {
                return;
            }

            Singleton<Account>.instance.checkMaxAmountAllProperties(() =>
            {
                if (hasInvalidRaidParty())
                {
                    // Only Yes starts the battle; any other answer leaves the dialog as it is.
                    MonoSingleton<CommonMessageBox>.instance.showYesNo(L10n.getText("txt_msg_some_raid_party_not_set"),
                        (MessageBoxAction actionType) =>
                        {
                            if (actionType == MessageBoxAction.Yes)
                            {
                                startBattle();
                            }
                        });
                }
                else
                {
                    startBattle();
                }
            });
        }

        public void gevPartyGroup1()
        {
            selectParty(PartyType.RaidParty1);
        }

        public void gevPartyGroup2()
        {
            selectParty(PartyType.RaidParty2);
        }

        public void gevSetRaidParty()
        {
            if (!MonoSingleton<DialogMenuManager>.hasInstance())
            {
                return;
            }

            // Opens the supporter screen for the party currently shown, not necessarily the
            // committed one.
            MonoSingleton<DialogMenuManager>.instance.openSupporter(_currentParty);
        }

        public void gevUseAutoSkill()
        {
            // Only switching the toggle on is checked. If gold is short, the toggle is turned back
            // off once the message is dismissed.
            if (guiLinker.autoSkillToggle.value)
            {
                if (!enoughGold(PropertyTable.autoSkillCost))
                {
                    MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_not_enough_gold"),
                        (MessageBoxAction action) =>
                        {
                            guiLinker.autoSkillToggle.Set(false, true);
                        });
                }
            }
        }

        public void gevAutoSkillSetting()
        {
            MonoSingleton<AutoSkillSettingController>.instance.openAutoSkillSetting(base.transform);
        }

        public void gevPetManagement()
        {
            MonoSingleton<DialogMenuManager>.instance.openPetManagement();
        }

        public void gevHelpTutorial_ExHiddenParty()
        {
            openHelpPage(TutorialCategory.hiddenStageAndParty);
        }
        #endregion
    }
}
