/*
 * Popup for claiming one supporter from a selection coupon. setSelectionInfo loads the coupon's
 * selection group and starts a coroutine that fills the grid with a card for each entry whose NPC
 * exists. _gridToSelectionIndex records which entry each grid slot came from. Clicking a card
 * fills the status panel and remembers the selection and NPC codes. The select button then asks
 * for confirmation and, for free payment, claims through receiveSelectionCoupon and passes the
 * result to the getPostItem callback.
 */
namespace Pelteto {
    using Ionic.Zip;
    using Newtonsoft.Json;
    using Pelteto;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Xml.Serialization;
    using UnityEngine;
    using UnityEngine.Purchasing;

    public class SupporterSelectionPopup : MonoBehaviour {
        [SerializeField]
        private GUISupporterStatus guiStatus;
        [SerializeField]
        private UIScrollView scrollView;
        [SerializeField]
        private GridController gridController;
        [SerializeField]
        private UILabel popupTitle;
        [SerializeField]
        private UILabel selectButtonLabel;
        private Action<PostItem, Pelteto.Protocol.ReceivedPostItem> _getPostItem;
        private List<SelectionTemplate> _selectionSupporters;
        private List<int> _gridToSelectionIndex = new List<int>();
        private Coroutine _updateContentCoroutine;
        private PostItem _postItem;
        private DataCode.Value _selectionCode;
        private DataCode.Value _selectedNpcCode;
        private SelectionPayment _selectionPayment;
        private void Awake() {
            GUIDepthObject component = base.gameObject.GetComponent<GUIDepthObject>();
            if (null != component) {
                component.closeEvent = delegate {
                    this.gevClose();
                };
            }
        }

        public void setSelectionInfo(DataCode.Value consumableItemCode, PostItem postItem, Action<PostItem, Pelteto.Protocol.ReceivedPostItem> getPostItem) {
            // The status panel stays hidden and both codes stay Invalid until a card is clicked,
            // so selecting without a pick only shows a prompt.
            this.guiStatus.baseObject.SetActive(false);
            this._selectionCode = DataCode.Value.Invalid;
            this._selectedNpcCode = DataCode.Value.Invalid;
            this._getPostItem = getPostItem;
            ConsumableItemTemplate template = BaseDataTable<ConsumableItemTable, ConsumableItemTemplate, DataCode.Value>.instance.getTemplate(consumableItemCode);
            // The template is used without a check, so the code must exist in the consumable
            // table.
            this.popupTitle.text = L10n.getDataCodeName(template.consumableItemCode, null);
            this._selectionSupporters = BaseDataTable<SelectionTable, SelectionTemplate, DataCode.Value>.instance.getGroup(template.groupIndex);
            // A missing group leaves the grid and _postItem as they were.
            if (this._selectionSupporters != null) {
                this._postItem = postItem;
                // The handle is kept so gevClose can stop a build that is still running.
                this._updateContentCoroutine = base.StartCoroutine(this.updateContent());
            }
        }

        public void setSelectionPayment(SelectionPayment payment) {
            this._selectionPayment = payment;
        }

        private IEnumerator updateContent() {
            this.gridController.removeAllItem();
            this._gridToSelectionIndex.Clear();
            // Waits one frame after clearing before any card is added.
            yield return null;
            int count = this._selectionSupporters.Count;
            for (int i = 0; i < count; i++) {
                NpcTemplate npcTemplate = BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.getTemplate(this._selectionSupporters[i].targetItemCode);
                // Entries without an NPC template get neither a card nor a mapping, so grid and
                // entry indexes can differ. If entry 1 is skipped, grid slot 1 maps to entry 2.
                if (npcTemplate == null) {
                    continue;
                }
                GameObject addedItem = this.gridController.addItem(true);
                this._gridToSelectionIndex.Add(i);
                addedItem.GetComponent<GridItemClick>().eventClicked += new GridItemClick.CallbackDelegate(this.doSelect);
                SupporterCardItem card = addedItem.GetComponent<SupporterCardItem>();
                card.updateSupporterContents(npcTemplate, null, true);
                // The build pauses one frame after every fourth entry. The count covers all
                // entries, skipped ones included.
                if ((i + 1) % 4 == 0) {
                    yield return null;
                }
            }
            // The scroll position is reset once, after the last card has been added.
            this.scrollView.ResetPosition();
        }

        /// <summary>
        /// The index comes from the grid click and is mapped to its entry in _selectionSupporters,
        /// since entries may be skipped while building.
        /// </summary>
        private void doSelect(int index) {
            this.fillSupporterInfo(this._gridToSelectionIndex[index]);
        }

        private void fillSupporterInfo(int index) {
            // The first pick reveals the status panel.
            if (!this.guiStatus.baseObject.activeInHierarchy) {
                this.guiStatus.baseObject.SetActive(true);
            }
            NpcTemplate template = BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.getTemplate(this._selectionSupporters[index].targetItemCode);
            this.guiStatus.avatarCard.updateSupporterContents(template, null, true, true);
            this.setNpcStatus(template);
            // The selection code is what the claim sends. The NPC code drives the confirmation box
            // and the validity check.
            this._selectionCode = this._selectionSupporters[index].selectionCode;
            this._selectedNpcCode = template.npcCode;
        }

        private void setNpcStatus(NpcTemplate npcTemplate) {
            this.guiStatus.typeIcon.spriteName = ContentHelper.Supporter.getMarkByType(npcTemplate.roleType);
            this.guiStatus.typeLabel.text = $"{SubRoleType.getString(npcTemplate.subRoleType)} {RoleType.getString(npcTemplate.roleType)}";
            this.guiStatus.attributeIcon.spriteName = Elements.getIconName(npcTemplate.elementType);
            this.guiStatus.attributeLabel.text = ContentHelper.Etc.getElementName(npcTemplate.elementType, true);
            this.guiStatus.weaponLabel.text = EquipType.getString(npcTemplate.mainWeaponUseType);
            this.guiStatus.subWeaponLabel.text = EquipType.getString(npcTemplate.subWeaponUseType);
        }

        private void getFreeSupporter() {
            // Shows a confirmation box with the NPC's localized name. Only an OK answer sends the
            // claim.
            MonoSingleton<CommonPayBox>.instance.getFreeSupporter(this._selectedNpcCode, L10n.getDataCodeName(this._selectedNpcCode, null), L10n.getText("txt_msg_selection_selected", null), L10n.getText("txt_ui_selection_getitem", null), (PaymentMessageBoxAction action) => {
                if (action == PaymentMessageBoxAction.OK) {
                    this.reqGetItemFree();
                }
            });
        }

        private void reqGetItemFree() {
            // On success the popup closes before the callback receives the item. A null result
            // leaves it open, and failures go to the shared error handler with the retry callback.
            MonoSingleton<SessionManager>.instance.receiveSelectionCoupon(Singleton<Account>.instance.id, this._postItem.postData.postId, this._selectionCode, delegate (RequestResultCode requestResultCode, Pelteto.Protocol.ReceivedPostItem value, Action retryCallback) {
                if (SessionManager.isOK(requestResultCode)) {
                    if (value != null) {
                        this.gevClose();
                        this._getPostItem(this._postItem, value);
                    }
                } else {
                    MonoSingleton<SessionManager>.instance.requestErrorAction(requestResultCode, retryCallback, null);
                }
            });
        }

        public void gevSelectSupporter() {
            // With no pick, the message box's result is ignored.
            if (!DataCode.isValid(this._selectedNpcCode)) {
                MonoSingleton<CommonMessageBox>.instance.showOk(L10n.getText("txt_msg_selection_null", null), (MessageBoxAction action) => {
                });
            } else {
                switch (this._selectionPayment) {
                    case SelectionPayment.Free:
                        this.getFreeSupporter();
                        break;

                    case SelectionPayment.SinglePay:
                    case SelectionPayment.MultiplePay:
                        break;

                    default:
                        break;
                }
            }
        }

        public void gevClose() {
            // Any build still running is stopped and its handle cleared before the popup hides.
            if (this._updateContentCoroutine != null) {
                base.StopCoroutine(this._updateContentCoroutine);
                this._updateContentCoroutine = null;
            }
            base.gameObject.SetActive(false);
        }
    }
}
