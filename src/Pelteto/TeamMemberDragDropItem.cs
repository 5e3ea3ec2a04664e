/*
 * A draggable member card that sits inside a TeamMemberInfo slot and turns drops into party
 * changes. TeamMemberInfo calls setAvatarCard to show an avatar and record its code and owning
 * slot. While dragging, the slot under the pointer is highlighted; on release, the drop target
 * decides whether this supporter moves to another slot, empties its own slot, or returns to where
 * it started. A move or removal destroys this card object, while a drop back on its own slot only
 * reparents it.
 */
using UnityEngine;
using System.Collections.Generic;
using Dic = System.Collections.Generic.Dictionary<string, int>;
using Value = Pelteto.DataCode.Value;

namespace Pelteto
{
    public class TeamMemberDragDropItem : UIDragDropItem
    {
        #region -- Variables

        [SerializeField]
        Transform scaler;

        [SerializeField]
        GameObject selected;

        [SerializeField]
        string prefabAvatarCardBundleName;

        /// <summary>
        /// Spawned card and its component; created on the first setAvatarCard and reused after
        /// that.
        /// </summary>
        GameObject _avatarCardObject;
        AvatarCard _avatarCard;

        /// <summary>
        /// Code handed to the target slot when this card is dropped on another one.
        /// </summary>
        Value _supporterCode;

        /// <summary>
        /// Last slot highlighted during a drag; leaving the container only untoggles it and does
        /// not clear the reference.
        /// </summary>
        TeamMemberInfo _targetMemberInfo;
        /// <summary>
        /// Owning slot, which is emptied or told to load when this card asks.
        /// </summary>
        TeamMemberInfo _teamMemberInfo;

        #endregion

        #region -- Functions

        public void setAvatarCard(AvatarBase avatarBase, TeamMemberInfo teamMemberInfo, float scale, PartyType partyType)
        {
            openAvatarCard(scale);
            _avatarCard.setAvatarCard(avatarBase, true, partyType, true);

            _supporterCode = avatarBase.dataCode;

            _teamMemberInfo = teamMemberInfo;

            // The player's own card cannot be dragged; its button instead tints the portrait half
            // grey at once on press. The cast expects a player AvatarBase to be an Avatar.
            if (avatarBase.isPlayer)
            {
                this.interactable = false;
                
                var uiButton = base.gameObject.GetComponent<UIButton>();
                var portrait = _avatarCard.getAvatarPortrait();

                uiButton.tweenTarget = portrait.gameObject;
                uiButton.normalSprite = (avatarBase as Avatar).portaitName;
                    
                uiButton.pressed = new Color(0.5f, 0.5f, 0.5f, 1f);
                uiButton.duration = 0f;
            }
        }

        /// <summary>
        /// Both update methods ignore a null avatar and do nothing before the card has been
        /// created.
        /// </summary>
        public void updateAvatarLevel(AvatarBase avatarBase)
        {
            if (avatarBase == null)
            {
                return;
            }

            if (null == _avatarCard)
            {
                return;
            }

            _avatarCard.updateLevel(avatarBase.currentLevel);
        }

        public void updateSupporterState(AvatarBase avatarBase)
        {
            if (avatarBase == null)
            {
                return;
            }

            if (null == _avatarCard)
            {
                return;
            }

            _avatarCard.updateLevel(avatarBase.currentLevel);
            _avatarCard.updateSupporterState(avatarBase);
        }

        public void focusAvatar(bool state)
        {
            selected.SetActive(state);
        }

        /// <summary>
        /// Scales the card visuals and resizes the widget bounds, rounding up: a 101 by 150 widget
        /// at 0.62 becomes 63 by 93. A second call would compound the size, which is why
        /// openAvatarCard only calls it on first creation.
        /// </summary>
        void setScale(float scale)
        {
            scaler.localScale = new Vector3(scale, scale, 1f);

            var uiWidget = base.gameObject.GetComponent<UIWidget>();

            uiWidget.width = Mathf.CeilToInt(uiWidget.width * scale);
            uiWidget.height = Mathf.CeilToInt(uiWidget.height * scale);
        }

        /// <summary>
        /// Reuses the card object after the first call, so the scale argument only matters the
        /// first time.
        /// </summary>
        void openAvatarCard(float scale)
        {
            bool isFirstOpen = (null == _avatarCardObject);
            _avatarCard = GUIObject.activate<AvatarCard>(ref _avatarCardObject, prefabAvatarCardBundleName, scaler);
            if (!isFirstOpen)
            {
                return;
            }

            setScale(scale);
        }

        /// <summary>
        /// Ends a drag in progress the same way a release onto its own slot does: re-enables the
        /// input component, reparents to the original parent, toggles the card object off and on
        /// and asks the grid to reposition. Does nothing when no drag is active.
        /// </summary>
        public void backToOriginPos()
        {
            if (!this.mDragging)
            {
                return;
            }

            this.mDragging = false;
            if (!this.cloneOnDrag)
            {
                if (this.mButton != null)
                {
                    this.mButton.isEnabled = true;
                }
                else if (this.mCollider != null)
                {
                    this.mCollider.enabled = true;
                }
                else if (this.mCollider2D != null)
                {
                    this.mCollider2D.enabled = true;
                }
            }
            this.mTrans.parent = this.mParent;
            _avatarCardObject.SetActive(false);
            _avatarCardObject.SetActive(true);
            if (this.mGrid != null)
            {
                this.mGrid.repositionNow = true;
            }
        }

        public void gevLoadSelectedAvatar()
        {
            _teamMemberInfo.loadSelectedAvatar();
        }

        /// <summary>
        /// A touch with more than one finger never starts a drag.
        /// </summary>
        protected override void OnDragStart()
        {
            if (Input.touchCount > 1)
            {
                return;
            }

            base.OnDragStart();
        }

        protected override void OnDragDropMove(Vector2 delta)
        {
            base.OnDragDropMove(delta);

            // This local shadows the selected field and holds only the hovered object.
            GameObject selected = UICamera.hoveredObject;
            // The bool cast uses Unity's object truth test, so a destroyed hovered object counts
            // as none.
            var container = (bool)selected ? NGUITools.FindInParents<UIDragDropContainer>(selected) : null;
            if (container != null)
            {
                // Expects every drop container to sit under a TeamMemberInfo.
                _targetMemberInfo = NGUITools.FindInParents<TeamMemberInfo>(selected);
                _targetMemberInfo.setToggle(true);
            }
            else if(null != _targetMemberInfo)
            {
                _targetMemberInfo.setToggle(false);
            }
        }
        #endregion

        #region -- Super Methods

        /// <summary>
        /// The input component is re-enabled first on every path. The item check comes before the
        /// container check, so a drop onto another card is handled as a card drop even though that
        /// card also sits inside a container.
        /// </summary>
        protected override void OnDragDropRelease(GameObject surface)
        {
            if (!this.cloneOnDrag)
            {
                if (this.mButton != null)
                {
                    this.mButton.isEnabled = true;
                }
                else if (this.mCollider != null)
                {
                    this.mCollider.enabled = true;
                }
                else if (this.mCollider2D != null)
                {
                    this.mCollider2D.enabled = true;
                }
            }

            var container = (bool)surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
            var item = (bool)surface ? NGUITools.FindInParents<TeamMemberDragDropItem>(surface) : null;


            // Dropped on nothing usable: the owning slot is emptied by registering Value.Invalid
            // and the dragged card is destroyed.
            if (null == container && null == item)
            {
                _teamMemberInfo.registMember(Value.Invalid);
                NGUITools.Destroy(this.gameObject);
            }
            else if (null != item)
            {
                // A slot holding a player code cannot be replaced, so dropping onto it empties
                // this card's own slot instead; otherwise the target slot takes this supporter.
                TeamMemberInfo teamMemberInfo = NGUITools.FindInParents<TeamMemberInfo>(surface);
                if (DataCode.getCodeType(teamMemberInfo.avatarCode) == DataCode.CODE_TYPE_PLAYER)
                {
                    _teamMemberInfo.registMember(Value.Invalid);
                }
                else
                {
                    teamMemberInfo.registMember(this._supporterCode);
                }

                NGUITools.Destroy(this.gameObject);
            }
            else if (container != null && surface.gameObject != _teamMemberInfo.gameObject)
            {
                // Dropped on a slot without a card, other than the owning one: that slot takes
                // this supporter.
                TeamMemberInfo teamMemberInfo = NGUITools.FindInParents<TeamMemberInfo>(surface);
                teamMemberInfo.registMember(this._supporterCode);

                NGUITools.Destroy(this.gameObject);
            }
            else
            {
                // Dropped back on its own slot: no party change, only a return to the starting
                // parent.
                this.mTrans.parent = this.mParent;
                _avatarCardObject.SetActive(false);
                _avatarCardObject.SetActive(true);
                if (this.mGrid != null)
                {
                    this.mGrid.repositionNow = true;
                }
            }
        }
        #endregion
    }
}
