/*
 * Runs the character creation screen. The player picks a job, and the screen shows a 3D preview
 * model, a role summary and an introduction voice. The player can toggle between normal and
 * transformed looks, buy an extra avatar slot when needed, and then submit a nickname. setObjects
 * must be called after Awake to wire the camera, info bar and model anchor, and it triggers the
 * first job selection. The state shared by these paths is _selectedJobType, _selectedPlayer and
 * _tabType. The tab decides which role texts applySummery shows, and the voice cooldown compares
 * new requests against the current job and tab.
 */
using Pelteto;
using System;
using System.Collections;
using UnityEngine;

namespace Pelteto
{
    public class UICharacterCreate : MonoBehaviour
    {
        #region SerializeFields
        [SerializeField]
        private Emblem _emblem;
        [SerializeField]
        private JobSummery _summery;

        [SerializeField]
        private UIToggle[] jobButton;
        [SerializeField]
        private UnityEngine.GameObject nickNamePopup;
        [SerializeField]
        private UIInput inputName;
        [SerializeField]
        private UIToggle normalLookButton;

        [SerializeField]
        private AvatarCost avatarCost;
        [SerializeField]
        private UIScrollView scrollView;

        [SerializeField]
        private static JobType.Value selectedJobForCharacterCreate = JobType.Value.Swordsman;
        #endregion //SerializeField

        private UICamera entityCamera;
        private DialogGameInfoUI gameInfoUI;
        private UnityEngine.GameObject showWindowPosition;

        private Player _selectedPlayer = null;
        /// <summary>
        /// Starts as none, so the first setSelectCharacter call never matches it and always loads a
        /// model.
        /// </summary>
        private JobType.Value _selectedJobType = JobType.Value.none;
        /// <summary>
        /// Sub-cash slot price, captured in checkOwnAvatars for slot counts 2 to 6 and later
        /// deducted locally by reqSlotPerchase when cash is false.
        /// </summary>
        private uint _payment1Cost;
        /// <summary>
        /// Cash slot price, set in the same cases and deducted when reqSlotPerchase is called with
        /// cash true.
        /// </summary>
        private uint _payment2Cost;
        private TabType _tabType = TabType.Normal;

        /// <summary>
        /// Counts repeated voice requests for the same job and tab; canPlayVoice uses it to
        /// throttle replays.
        /// </summary>
        private int _touchCount = 0;
        /// <summary>
        /// Handle of the pending 30 second reset, kept so resetVoiceCooltime can stop it before a
        /// new one starts.
        /// </summary>
        private Coroutine _waitAndResetCooltimeCoroutine = null;

        void Awake()
        {
            inputName.value = String.Empty;
            inputName.defaultText = L10n.getText("txt_msg_name_input_normal");
            // Every edit to the name field passes through the nickname validator.
            inputName.onValidate += StringValidator.nicknameValidate;

            _tabType = TabType.Normal;
        }

        /// <summary>
        /// Must be called once after Awake, because it depends on the nickname popup, the cost
        /// widgets and the input being set up, and it ends by loading the first job model.
        /// </summary>
        public void setObjects(UICamera camera, DialogGameInfoUI gameInfo, UnityEngine.GameObject showWindowPos)
        {
            entityCamera = camera;

            gameInfoUI = gameInfo;
            // Paired with the unsubscribe in backToCharacterSelect, so the handler is removed once
            // it fires.
            gameInfoUI.doExit += backToCharacterSelect;
            gameInfoUI.setTitle(L10n.getText("txt_ui_create_avatar"));
            // With no avatars there is no selection screen to return to, so the back button is
            // hidden.
            gameInfoUI.hideBackButton(Account.instance.avatars.Count == 0);
            gameInfoUI.showButtons(false);

            AvatarJob.preSet();

            showWindowPosition = showWindowPos;

            nickNamePopup.SetActive(false);

            gameInfoUI.updateContent();
            checkOwnAvatars();

            MonoSingleton<ResourceManager>.instance.loadPlayersSfxByName("sfx_introduce", false);
            setSelectCharacter(selectedJobForCharacterCreate);
        }

        /// <summary>
        /// The back action first closes an open nickname popup, and only leaves the screen when no
        /// popup is showing.
        /// </summary>
        public void Back()
        {
            if (nickNamePopup.activeInHierarchy)
            {
                gevCancel();
                return;
            }

            gevBack();
        }

        /// <summary>
        /// Configures the slot cost display from the current slot count. A count of 1 shows a gold
        /// price. Counts 2 to 6 show a sub-cash and a cash price and also store them for
        /// reqSlotPerchase. Any other count sets no price text.
        /// </summary>
        private void checkOwnAvatars()
        {
            uint avatarCount = Account.instance._slotCount;

            if (Account.instance.avatars.Count > 0)
            {
                // The cost block is shown only while a slot still has to be bought, and every
                // currency icon is hidden here before the slot count chooses which ones to
                // re-enable.
                avatarCost.costObject.SetActive(Account.instance.curCharSelectState == charSelectState.beforePerchaseSlot);
                avatarCost.goldIcon.gameObject.SetActive(false);
                avatarCost.cashIcon.gameObject.SetActive(false);
                avatarCost.subcashIcon.gameObject.SetActive(false);
            }    
            else
            {
                avatarCost.costObject.SetActive(false);
            }

            if(avatarCount == 1)
            {
                avatarCost.goldIcon.gameObject.SetActive(true);
                avatarCost.goldIcon.atlas = MonoSingleton<ResourceManager>.instance.loadAtlas("etcItem");
                avatarCost.goldIcon.spriteName = "Gold";
            }
            else if(avatarCount > 1)
            {
                avatarCost.cashIcon.gameObject.SetActive(true);
                avatarCost.subcashIcon.gameObject.SetActive(true);
                avatarCost.cashIcon.atlas = MonoSingleton<ResourceManager>.instance.loadAtlas("etcItem");
                avatarCost.cashIcon.spriteName = "Cash";
                avatarCost.subcashIcon.atlas = MonoSingleton<ResourceManager>.instance.loadAtlas("etcItem");
                avatarCost.subcashIcon.spriteName = "SubCash";
            }

            switch (avatarCount)
            {
                case 1:
                    avatarCost.goldCost.text = PropertyTable.avatarCreate1Gold.ToString();
                    break;

                case 2:
                    _payment1Cost = PropertyTable.avatarCreate2SubCash;
                    _payment2Cost = PropertyTable.avatarCreate2Cash;
                    avatarCost.subcashCost.text = _payment1Cost.ToString();
                    avatarCost.cashCost.text = _payment2Cost.ToString();
                    break;

                case 3:
                    _payment1Cost = PropertyTable.avatarCreate3SubCash;
                    _payment2Cost = PropertyTable.avatarCreate3Cash;
                    avatarCost.subcashCost.text = _payment1Cost.ToString();
                    avatarCost.cashCost.text = _payment2Cost.ToString();
                    break;

                case 4:
                    _payment1Cost = PropertyTable.avatarCreate4SubCash;
                    _payment2Cost = PropertyTable.avatarCreate4Cash;
                    avatarCost.subcashCost.text = _payment1Cost.ToString();
                    avatarCost.cashCost.text = _payment2Cost.ToString();
                    break;

                case 5:
                    _payment1Cost = PropertyTable.avatarCreate5SubCash;
                    _payment2Cost = PropertyTable.avatarCreate5Cash;
                    avatarCost.subcashCost.text = _payment1Cost.ToString();
                    avatarCost.cashCost.text = _payment2Cost.ToString();
                    break;

                case 6:
                    _payment1Cost = PropertyTable.avatarCreate6SubCash;
                    _payment2Cost = PropertyTable.avatarCreate6Cash;
                    avatarCost.subcashCost.text = _payment1Cost.ToString();
                    avatarCost.cashCost.text = _payment2Cost.ToString();
                    break;
                default:
                    break;
            }
            
        }

        /// <summary>
        /// Plays the voice first, while _selectedJobType and _tabType still hold the previous
        /// values, because canPlayVoice compares against them. Choosing the same job again can
        /// replay the voice but does not rebuild the model.
        /// </summary>
        private void setSelectCharacter(JobType.Value job)
        {
            TabType tabType = TabType.Normal;

            playIntroduceVoice(job, tabType); // NOTE : 직업이 바뀌지 않아도 재생될 수 있다.

            _tabType = tabType;

            if (_selectedJobType == job)
            {
                return;
            }

            if (_selectedPlayer != null)
            {
                Destroy(_selectedPlayer.gameObject);
                _selectedPlayer = null;
            }

            // The toggle array is indexed by job value minus one, so job value N uses element N-1.
            // Its order must match the job enum.
            jobButton[(byte)job - 1].Set(true, true);
            _selectedJobType = job;

            // If loading fails, the summary is not updated and the normal-look toggle is left as
            // it was.
            if ((_selectedPlayer = this.loadModel(_selectedJobType)) == null)
            {
                return;
            }

            this.applySummery(_selectedJobType);

            normalLookButton.value = true;
        }

        /// <summary>
        /// Builds a throwaway avatar for the job and spawns its model under the preview anchor. It
        /// then attaches HomeRotate and AvatarLookAt components bound to the entity camera, so the
        /// model can be rotated and faces the camera.
        /// </summary>
        private Player loadModel(JobType.Value job)
        {
            DataCode.Value checkDataCode = AvatarJob.getPlayerDataCodeByJob(job);
            Avatar dummyAvatar = this.createDummyAvatar(checkDataCode);
            PlayerTemplate dummyAvatarPlayerTemplate = dummyAvatar.playerTemplate;

            Player loadedPlayer = MonoSingleton<ResourceManager>.instance.loadPlayer(dummyAvatar);
            loadedPlayer.initializeForGui(dummyAvatar, showWindowPosition.transform, true);


            HomeRotate rotate = loadedPlayer.gameObject.AddComponent<HomeRotate>();
            if (null != rotate)
            {
                rotate.setEntityCamera(entityCamera);
            }

            AvatarLookAt lookat = loadedPlayer.gameObject.AddComponent<AvatarLookAt>();
            lookat.lookAt(entityCamera.transform);

            return loadedPlayer;
        }

        /// <summary>
        /// The dummy is named after the numeric player code, for example code 1001 gives
        /// "player_1001". It receives the template's main and sub weapons only when those codes are
        /// valid.
        /// </summary>
        private Avatar createDummyAvatar(DataCode.Value playerCode)
        {
            Avatar dummyAvatar = new Avatar(playerCode);
            dummyAvatar.setName("player_" + (int)playerCode);

            PlayerTemplate template = dummyAvatar.playerTemplate;

            if (true == DataCode.isValid(template.mainWeaponCode))
            {
                Pelteto.Protocol.ItemInfo mainWeaponInfo = new Pelteto.Protocol.ItemInfo(template.mainWeaponCode, 1);
                dummyAvatar.addEquipment(mainWeaponInfo);
            }

            if (true == DataCode.isValid(template.subWeaponCode))
            {
                Pelteto.Protocol.ItemInfo subWeaponInfo = new Pelteto.Protocol.ItemInfo(template.subWeaponCode, 1);
                dummyAvatar.addEquipment(subWeaponInfo);
            }

            return dummyAvatar;
        }

        /// <summary>
        /// Fills the emblem and summary panels from the displayed player's template, so
        /// _selectedPlayer must be non-null. _tabType chooses between the normal role, subrole and
        /// description texts and the transformed ones.
        /// </summary>
        private void applySummery(JobType.Value job)
        {
            PlayerTemplate playerTemplate = _selectedPlayer.playerTemplate;

            RoleType.Value role = playerTemplate.roleType;
            SubRoleType.Value subRole = playerTemplate.subRoleType;
            RoleType.Value transRole = playerTemplate.transRoleType;
            SubRoleType.Value transSubRole = playerTemplate.transSubRoleType;

            _emblem.jobIcon.spriteName = playerTemplate.entry.emblem_name;
            _emblem.jobNameKor.text = _tabType == TabType.Normal ? L10n.getDataCodeName(PlayerCode.make(job, JobStepType.Value.None)) : ContentHelper.Player.getTransJobName(job);

            _summery.roleSprite.spriteName = ContentHelper.Supporter.getMarkByType(role);
            _summery.roleLabel.text = _tabType == TabType.Normal ? SubRoleType.getString(subRole) + " " + RoleType.getString(role) : ContentHelper.Player.getTransSubRoleName(transSubRole) + " " + ContentHelper.Player.getTransRoleName(transRole);

            JobInitializeState jobInfo = AvatarJob.getInitializeStateInfo(job);
            // Both tabs use the role description labels, so the star rating root is always hidden
            // and the description root is always shown.
            _summery.starsRoot.SetActive(false);
            _summery.transRoleDescRoot.SetActive(true);

            if (_tabType == TabType.Normal)
            {
                _summery.transRoleDesc.text = ContentHelper.Player.getRoleDesc(role);
                _summery.transSubRoleDesc.text = ContentHelper.Player.getSubRoleDesc(subRole);
            }
            else
            {
                _summery.transRoleDesc.text = ContentHelper.Player.getRoleDesc(transRole);
                _summery.transSubRoleDesc.text = ContentHelper.Player.getSubRoleDesc(transSubRole);
            }

            _summery.description.text = _tabType == TabType.Normal ? jobInfo.description : ContentHelper.Player.getTransJobDesc(job);

            // The description length changes between jobs and tabs, so the scroll view is reset to
            // its start position.
            scrollView.ResetPosition();
        }

        /// <summary>
        /// Applies the lobby animation and scale that fit the model's current form. It reads
        /// isTransformed, so callers must switch the form before calling it. A transformed model
        /// interrupts its animation and uses transformScaleForLobby; otherwise it plays the lobby
        /// animation and uses scaleForLobby.
        /// </summary>
        private void setCharacterPoseAndScale()
        {
            if (_selectedPlayer == null)
            {
                return;
            }

            float scale = 1f;

            if (_selectedPlayer.isTransformed == true)
            {
                _selectedPlayer.cachedCharacterAnimation.interrupt(false);
                scale = _selectedPlayer.playerTemplate.transformScaleForLobby;
            }
            else
            {
                _selectedPlayer.cachedCharacterAnimation.lobby();
                scale = _selectedPlayer.playerTemplate.scaleForLobby;
            }

            _selectedPlayer.setScale(scale);
            _selectedPlayer.cachedCharacterFx.playSpawnEffect();
        }

        /// <summary>
        /// With no existing avatars, backing out asks whether to quit the application; otherwise it
        /// returns to character select.
        /// </summary>
        public void gevBack()
        {
            if (Account.instance.avatars.Count == 0)
            {
                GameManager.queryAndQuitApplication();
            }
            else
            {
                MonoSingleton<SceneManager>.instance.ChangeScene(SceneType.CharacterSelect, SceneSubType.None, null, true);
            }
        }

        /// <summary>
        /// Acts only when the model is transformed. It reverts the form before the pose, because
        /// setCharacterPoseAndScale reads isTransformed, and sets the tab before applySummery,
        /// which reads _tabType.
        /// </summary>
        public void gevNormalCharacter()
        {
            if (_selectedPlayer == null)
            {
                return;
            }

            if (_selectedPlayer.isTransformed == true)
            {
                _selectedPlayer.transformController.deactivate(true);
                setCharacterPoseAndScale();

                TabType tabType = TabType.Normal;
                _tabType = tabType;

                applySummery(_selectedJobType);
            }
        }

        /// <summary>
        /// The mirror of gevNormalCharacter: it acts only when the model is not transformed, and it
        /// keeps the same order of form change, pose, tab and summary.
        /// </summary>
        public void gevTransfromationCharacter()
        {
            if (_selectedPlayer == null)
            {
                return;
            }

            if (_selectedPlayer.isTransformed == false)
            { 
                _selectedPlayer.transformController.activate();
                setCharacterPoseAndScale();

                TabType tabType = TabType.Trans;
                _tabType = tabType;

                applySummery(_selectedJobType);
            }
        }

        public void backToCharacterSelect()
        {
            gameInfoUI.doExit -= backToCharacterSelect;
            this.gevBack();
        }

        /// <summary>
        /// Hides the model anchor while the purchase or name dialogs are up. The cancel, decline
        /// and insufficient-funds paths re-enable it.
        /// </summary>
        public void gevNext()
        {
            showWindowPosition.SetActive(false);
            checkCreate();
        }

        public void gevCreate()
        {
            inputNamePopup();
        }

        /// <summary>
        /// Checks the name length as 2 to 8 characters inclusive. An empty name shows its own
        /// message and leaves the field as it is. A 1-character or 9-character name shows the
        /// length message and clears the field.
        /// </summary>
        private void inputNamePopup()
        {
            if(string.IsNullOrEmpty(inputName.value))
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_input_empty"), null);
                return;
            }

            if (inputName.value.Length < 2 
                || inputName.value.Length > 8)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_name_input"), null);
                inputName.value = String.Empty;
                return;
            }

            reqCreateAvatar();
            // The popup closes right after the request is sent, without waiting for the server
            // reply.
            gevCancel();
        }

        /// <summary>
        /// A slot still to be bought leads to the purchase flow. The none and purchased states go
        /// straight to the nickname popup. Any other state opens nothing.
        /// </summary>
        private void checkCreate()
        {
            switch (Account.instance.curCharSelectState)
            {
                case charSelectState.beforePerchaseSlot:
                    slotPerchase();
                    break;
                case charSelectState.none:
                case charSelectState.PerchaseSlot:
                    nickNamePopup.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// On success it clears the cached account info flag, returns to character select and
        /// records the new avatar id. On failure it hands the error to the session manager's retry
        /// handling and hides the nickname popup.
        /// </summary>
        private void reqCreateAvatar()
        {
            MonoSingleton<SessionManager>.instance.createAvatar(Account.instance.id, inputName.value, AvatarJob.getPlayerDataCodeByJob(_selectedJobType), (RequestResultCode requestResultCode, Pelteto.Protocol.AvatarCreateInfo result, Action retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode) == true)
                {
                    Account.instance.alreadyHasAccountInfo = false;
                    MonoSingleton<SceneManager>.instance.ChangeScene(SceneType.CharacterSelect, SceneSubType.None, null, true);
                    Account.instance.createdAvatarId = result.asAvatarId;
                    return;
                }

                MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
                nickNamePopup.SetActive(false);
            });
        }

        /// <summary>
        /// A slot count of 1 offers a single gold price. Higher counts offer sub-cash or cash, with
        /// property keys built from the count; for example, a count of 3 reads
        /// "cost.avatar.create3.subcash" and "cost.avatar.create3.cash". The message shows count +
        /// 1 as the slot being bought.
        /// </summary>
        private void slotPerchase()
        {
            uint count = Account.instance._slotCount;
            if (count == 1)
            {
                MonoSingleton<CommonPayBox>.instance.purchaseTextOnly(PaymentMethod.Gold, PropertyTable.avatarCreate1Gold, L10n.getText("txt_ui_purchase_avatar"), string.Format(L10n.getText("txt_msg_purchase_avatar"), (count + 1).ToString()),
                (click) =>
                {
                    if (click == PaymentMessageBoxAction.UsePaymentType1)
                    {
                        reqSlotPerchase(false);
                    }
                    else
                    {
                        showWindowPosition.SetActive(true);
                    }
                },
                (notenought) =>
                {
                    showWindowPosition.SetActive(true);
                }
                );
            }
            else
            {
                MonoSingleton<CommonPayBox>.instance.multiplePurchaseTextOnly(PaymentMethod.SubCash, PropertyTable.getUint32("cost.avatar.create" + count + ".subcash"), PaymentMethod.Cash, PropertyTable.getUint32("cost.avatar.create" + count + ".cash"), L10n.getText("txt_ui_purchase_avatar"), string.Format(L10n.getText("txt_msg_purchase_avatar"), (count + 1).ToString()),
                (clicked) =>
                {
                    if (clicked == PaymentMessageBoxAction.UsePaymentType1)
                    {
                        reqSlotPerchase(false);
                    }
                    else if (clicked == PaymentMessageBoxAction.UsePaymentType2)
                    {
                        reqSlotPerchase(true);
                    }
                    else
                    {
                        showWindowPosition.SetActive(true);
                    }
                },
                (notenought) =>
                {
                    showWindowPosition.SetActive(true);
                });
            }
        }

        /// <summary>
        /// Does nothing once the slot count has reached the maximum. Otherwise it requests slot
        /// number count + 1, with cash selecting which currency pays.
        /// </summary>
        private void reqSlotPerchase(bool cash)
        {
            Account account = Account.instance;

            if (PropertyTable.maxAvatarCount <= account._slotCount)
            {
                return;
            }

            MonoSingleton<SessionManager>.instance.buySlot(account.id, cash, (short)(account._slotCount + 1), (RequestResultCode requestResultCode, Pelteto.Protocol.PublicResult value, Action retryCallback) =>
            {
                if (SessionManager.isOK(requestResultCode) == true)
                {
                    account.curCharSelectState = charSelectState.PerchaseSlot;

                    // The currency is chosen from the slot count before it is incremented below,
                    // so this order must stay. A count of 1 pays gold, and later counts pay
                    // _payment2Cost in cash or _payment1Cost in sub-cash.
                    if (account._slotCount == 1)
                    {
                        account.use(ConsumableItemType.Value.Gold, PropertyTable.avatarCreate1Gold);
                        gameInfoUI.useUIUpdate(ConsumableItemType.Value.Gold, PropertyTable.avatarCreate1Gold);
                    }
                    else if (cash == true)
                    {
                        account.use(ConsumableItemType.Value.Cash, _payment2Cost);
                        gameInfoUI.useUIUpdate(ConsumableItemType.Value.Cash, _payment2Cost);
                    }
                    else
                    {
                        account.use(ConsumableItemType.Value.SubCash, _payment1Cost);
                        gameInfoUI.useUIUpdate(ConsumableItemType.Value.SubCash, _payment1Cost);
                    }

                    ++account._slotCount;

                    // The message shows the new slot count, and confirming it opens the nickname
                    // popup so creation can continue.
                    MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText("txt_msg_created_avatar"), account._slotCount.ToString()),
                        (clicked) =>
                        {
                            if (clicked == MessageBoxAction.OK)
                            {
                                nickNamePopup.SetActive(true);
                            }
                        });

                    return;
                }

                MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback);
            });
        }

        /// <summary>
        /// Sets the touch count back to 0 and cancels any pending timed reset, so the next request
        /// starts a fresh cycle.
        /// </summary>
        private void resetVoiceCooltime()
        {
            _touchCount = 0;
            if (_waitAndResetCooltimeCoroutine != null)
            {
                StopCoroutine(_waitAndResetCooltimeCoroutine);
                _waitAndResetCooltimeCoroutine = null;
            }
        }

        /// <summary>
        /// Clears the cooldown 30 seconds after a voice plays, so the same job can speak again
        /// without repeated taps.
        /// </summary>
        private IEnumerator waitAndResetCooltime()
        {
            const float waitMaximumSeconds = 30f;
            yield return new WaitForSeconds(waitMaximumSeconds);
            resetVoiceCooltime();
        }

        /// <summary>
        /// For the same job and tab, tap 1 plays (count 1), taps 2 to 4 are silent (counts 2 to 4),
        /// tap 5 resets and is silent, and tap 6 plays again. A different job or tab resets the
        /// count and plays at once, leaving the count at 1.
        /// </summary>
        private bool canPlayVoice(JobType.Value job, TabType newTabType)
        {
            if (_selectedJobType == job && _tabType == newTabType)
            {
                if (_touchCount == 0)
                {
                    ++_touchCount;
                    return true;
                }
                else if (_touchCount >= 4)
                {
                    resetVoiceCooltime();
                    return false;
                }
                else
                {
                    ++_touchCount;
                    return false;
                }
            }
            else
            {
                resetVoiceCooltime();
                ++_touchCount;
                return true;
            }
        }

        private void playIntroduceVoice(JobType.Value job, TabType newTabType)
        {
            if (!canPlayVoice(job, newTabType))
            {
                return;
            }

            // A voice is about to play, so its 30 second reset is scheduled here.
            _waitAndResetCooltimeCoroutine = StartCoroutine(waitAndResetCooltime());

            string voiceResourceKey = string.Empty;
            MonoSingleton<AudioManager>.instance.stopVoices(); // NOTE : Voice가 중복으로 재생되는 문제와 어차피 유저의 호감도에 따른 다른 Voice가 재생되므로 이전에 플레이되던 음성은 없앱니다.

            switch (job)
            {
                case JobType.Value.Swordsman:
                    voiceResourceKey = "Voice_SM_Intro";
                    break;
                case JobType.Value.Mercenary:
                    voiceResourceKey = "Voice_MC_Intro";
                    break;
                case JobType.Value.Magician:
                    voiceResourceKey = "Voice_MN_Intro";
                    break;
                case JobType.Value.Priest:
                    voiceResourceKey = "Voice_PT_Intro";
                    break;
                case JobType.Value.Archer:
                    voiceResourceKey = "Voice_AC_Intro";
                    break;
                case JobType.Value.Fighter:
                    voiceResourceKey = "Voice_FT_Intro";
                    break;
                case JobType.Value.Bard:
                    voiceResourceKey = "Voice_BD_Intro";
                    break;
            }

            MonoSingleton<AudioManager>.instance.playEffectSound(voiceResourceKey);
        }

        /// <summary>
        /// Closes the nickname popup and restores the hidden model anchor, then reapplies the pose
        /// and scale for the model's current form.
        /// </summary>
        public void gevCancel()
        {
            showWindowPosition.SetActive(true);
            setCharacterPoseAndScale();
            nickNamePopup.SetActive(false);
        }

        #region ChangeJobSelect
        public void gevSwordsman()
        {
            setSelectCharacter(JobType.Value.Swordsman);
        }

        public void gevMercenary()
        {
            setSelectCharacter(JobType.Value.Mercenary);
        }

        public void gevMagician()
        {
            setSelectCharacter(JobType.Value.Magician);
        }

        public void gevPriest()
        {
            setSelectCharacter(JobType.Value.Priest);
        }

        public void gevArcher()
        {
            setSelectCharacter(JobType.Value.Archer);
        }

        public void gevFighter()
        {
            setSelectCharacter(JobType.Value.Fighter);
        }

        public void gevBard()
        {
            setSelectCharacter(JobType.Value.Bard);
        }
        #endregion //ChangeJobSelect

        /// <summary>
        /// Remembers the job in the static field so that setObjects reselects it when this screen
        /// is rebuilt. It then opens the preview scene with the base-step player code for that job.
        /// </summary>
        public void gevPreview()
        {
            selectedJobForCharacterCreate = _selectedJobType;
            DataCode.Value previewPlayerCode = PlayerCode.make(_selectedJobType, JobStepType.Value.None);
            
            MonoSingleton<GameManager>.instance.previewPlayerCode = previewPlayerCode;
            MonoSingleton<SceneManager>.instance.ChangeScene(SceneType.gymnasium_1, SceneSubType.None, null, true);
        }

        public void gevOpenUnitforum()
        {
            // Opens the forum page for the data code of the avatar currently on display.
            MonoSingleton<Four33UnitForum>.instance.open(_selectedPlayer.avatar.dataCode, UnitforumType.Job);
        }

        #region StructAndEnumType

        /// <summary>
        /// Widget references for the slot cost block; checkOwnAvatars shows and fills them.
        /// </summary>
        [Serializable]
        struct AvatarCost
        {
            public UnityEngine.GameObject costObject;
            public UISprite goldIcon;
            public UISprite cashIcon;
            public UISprite subcashIcon;
            public UILabel goldCost;
            public UILabel cashCost;
            public UILabel subcashCost;
        }

        [Serializable]
        struct JobSummery
        {
            public UISprite roleSprite;
            public UILabel roleLabel;
            public UILabel description;
            public UnityEngine.GameObject starsRoot;
            public UnityEngine.GameObject attackRoot;
            public UnityEngine.GameObject defenceRoot;
            public UnityEngine.GameObject complexityRoot;
            public UnityEngine.GameObject transRoleDescRoot;
            public UILabel transRoleDesc;
            public UILabel transSubRoleDesc;
        }

        /// <summary>
        /// Chooses between the normal and the transformed texts and form; it is also part of the
        /// voice cooldown key.
        /// </summary>
        enum TabType
        {
            Normal,
            Trans,
        }
        #endregion //StructAndEnumType
    }
}
