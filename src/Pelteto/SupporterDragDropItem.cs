/*
 * Makes a supporter card draggable, using NGUI's UIDragDropItem, so it can be dropped into team
 * slots. A drag with more than one touch is ignored. The clone copies the code, the readyToInsert
 * callback and the pressed scale from the original and blocks the original card. While moving, the
 * team slot under the pointer is highlighted. On release the supporter is registered into the
 * target slot, with stricter rules during the Party tutorial. The callback then receives Invalid
 * and the original card is unblocked.
 */
using UnityEngine;

namespace Pelteto
{
    public class SupporterDragDropItem : UIDragDropItem
    {
        /// <summary>
        /// Called with the supporter code when a drag starts and with Invalid when it ends.
        /// </summary>
        public delegate void dReadyToInsert(DataCode.Value supporterCode);

        [SerializeField]
        Transform avatarCardStand;

        [SerializeField]
        GameObject selected;


        GameObject _avatarCardObject;
        AvatarCard _avatarCard;
        /// <summary>
        /// Card of the item this clone was made from. It is blocked in OnClone and unblocked on
        /// release.
        /// </summary>
        AvatarCard _originalAvatarCard;
        DataCode.Value _supporterCode;
        /// <summary>
        /// Slot highlighted during the last move; kept so its highlight can be switched off once
        /// the pointer leaves a container.
        /// </summary>
        TeamMemberInfo _targetMemberInfo;

        public AvatarCard avatarCard { get { return _avatarCard; } }
        public DataCode.Value supporterCode { get { return _supporterCode; } }

        public bool isCustomPressedScale { get; private set; }
        public float appliedPressedScale { get; private set; }
        

        public dReadyToInsert           readyToInsert;

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// OnClone copies this scale to the clone, and OnDragDropMove reapplies it on every move.
        /// </summary>
        public void setCustomPressedScale(float scale)
        {
            this.appliedPressedScale = scale;
            this.isCustomPressedScale = true;
        }

        public void refresh()
        {
            _avatarCard.refresh();
        }


        public void setAvatarCard(AvatarBase avatarBase, PartyType partyType)
        {
            this.openCard();
            _avatarCard.setAvatarCard(avatarBase, coverImgFlag: true, partyType: partyType, isSlideCard: true);

            // supporterCode is set only here and in OnClone; updateSupporterContents does not
            // change it.
            _supporterCode = avatarBase.dataCode;
        }

        /// <summary>
        /// The restriction axis is set perpendicular to the scroll axis. A Horizontal scroll view
        /// gives Vertical, and Vertical or any other value gives Horizontal, so movement along the
        /// scroll axis is left to the list.
        /// </summary>
        public void setDragMovement(UIScrollView.Movement movement)
        {
            switch (movement)
            {
                case UIScrollView.Movement.Horizontal:
                    this.restriction = Restriction.Vertical;
                    break;
                case UIScrollView.Movement.Vertical:
                default:
                    this.restriction = Restriction.Horizontal;
                    break;
            }
        }

        public void freeMoveWhenScrollviewFits()
        {
            // Removes the axis restriction so a drag can start in any direction.
            this.restriction = Restriction.None;
        }

        public void setBlock(bool isBlock)
        {
            _avatarCard.setBlock(isBlock);
            // Turning off interactable stops a blocked card from being dragged, as well as dimming
            // it.
            this.interactable = !isBlock;   
        }

        public void setTotalWarParty(bool isDim)
        {
            _avatarCard.setTotalWarParty(isDim);
        }

        public void updateSupporterContents(NpcTemplate npcTemplate, Supporter supporter = null, bool isLongCard = true)
        {
            this.openCard();
            _avatarCard.updateSupporterContents(npcTemplate, supporter, isLongCard, true);
        }

        public void focusAvatar(bool state)
        {
            selected.SetActive(state);
        }

        void openCard()
        {
            _avatarCard = GUIObject.activate<AvatarCard>(ref _avatarCardObject, "AvatarCard", this.avatarCardStand);
        }

        /// <summary>
        /// The drop surface must lie inside a UIDragDropContainer or a TeamMemberDragDropItem. The
        /// TeamMemberInfo above it then takes the supporter, unless its current avatarCode is of
        /// the Character type. A null surface does nothing.
        /// </summary>
        void registSupporter(GameObject surface)
        {
            var cardCase = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
            var slot = surface != null ? NGUITools.FindInParents<TeamMemberDragDropItem>(surface) : null;
            if (cardCase != null || slot != null)
            {
                TeamMemberInfo memberInfo = NGUITools.FindInParents<TeamMemberInfo>(surface);
                if (DataCode.getCodeType(memberInfo.avatarCode) != DataCode.Type.Character)
                    memberInfo.registMember(_supporterCode);
            }
        }

        /// <summary>
        /// Tutorial version that reports whether registration happened. Slot 1 accepts only while
        /// there is no main supporter, and slot 2 only when a main supporter exists and there is no
        /// sub supporter. Example: main set and sub empty, so slot 2 returns true and slot 1
        /// returns false.
        /// </summary>
        bool registSupporter_Tutorial(GameObject surface)
        {
            var cardCase = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
            var slot = surface != null ? NGUITools.FindInParents<TeamMemberDragDropItem>(surface) : null;
            if (cardCase == null && slot == null)
                return false;

            TeamMemberInfo memberInfo = NGUITools.FindInParents<TeamMemberInfo>(surface);
            if (null == memberInfo || DataCode.Type.Character == DataCode.getCodeType(memberInfo.avatarCode))
                return false;

            Account account = Account.instance;
            if ((memberInfo.index == 1 && account.mainSupporter != null) ||
                (memberInfo.index == 2 && (account.mainSupporter == null || account.subSupporter != null)))
            {
                return false;
            }

            memberInfo.registMember(_supporterCode);

            return true;
        }

        // NGUI Call Functions
        public void gevLoadSelectedAvatar()
        {

        }

        protected override void OnDragStart()
        {
            // With more than one touch the base drag start is skipped, so no drag begins.
            if (1 < Input.touchCount)
            {
                return;
            }

            base.OnDragStart();
        }

        protected override void OnDragDropStart()
        {
            // Listeners are told the code only after the base class has started the drag.
            base.OnDragDropStart();

            if (null != readyToInsert)
                readyToInsert(_supporterCode);
        }

        protected override void OnDragDropMove(Vector2 delta)
        {
            base.OnDragDropMove(delta);

            // The hovered object is read on every move. The slot under a container is highlighted,
            // and otherwise the last remembered slot is turned off.
            GameObject surface = UICamera.hoveredObject;
            var cardCase = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
            if (cardCase != null)
            {
                _targetMemberInfo = NGUITools.FindInParents<TeamMemberInfo>(surface);
                _targetMemberInfo.setToggle(true);
            }
            else if (null != _targetMemberInfo)
            {
                _targetMemberInfo.setToggle(false);
            }

            // The custom scale is reapplied on each move so the dragged clone keeps that size.
            if (isCustomPressedScale)
                transform.localScale = Vector.one3 * this.appliedPressedScale;
        }    

        /// <summary>
        /// Runs on the new clone with the source object. The clone copies the code and callback so
        /// its own drop events carry the right supporter.
        /// </summary>
        protected override void OnClone(GameObject original)
        {
            base.OnClone(original);
            var supportCard = original.gameObject.GetComponent<SupporterDragDropItem>();
            _supporterCode = supportCard.supporterCode;
            readyToInsert = supportCard.readyToInsert;

            _originalAvatarCard = supportCard.avatarCard;
            // The source card stays blocked for the whole drag, until OnDragDropRelease unblocks
            // it.
            _originalAvatarCard.setBlock(true);

            if (supportCard.isCustomPressedScale)
            {
                this.setCustomPressedScale(supportCard.appliedPressedScale);
                // The press-scale and tween components are disabled so only the fixed custom scale
                // applies to the clone.
                this.GetComponent<UIButtonScale>().enabled = false;
                this.GetComponent<TweenScale>().enabled = false;
                this.transform.localScale = Vector.one3 * this.appliedPressedScale;
            }

            // During the Party tutorial, the tutorial manager is given the clone's transform so it
            // can follow the drag.
            if (MonoSingleton<TutorialManager>.hasInstance() && MonoSingleton<TutorialManager>.instance.isPlaying(Pelteto.Protocol.TutorialCategory.Party))
                MonoSingleton<TutorialManager>.instance.setClonedSupporterCardForDrag(transform, true, false);
        }

        protected override void OnDragDropRelease(GameObject surface)
        {
            if (MonoSingleton<TutorialManager>.hasInstance() && MonoSingleton<TutorialManager>.instance.isPlaying(Pelteto.Protocol.TutorialCategory.Party))
            {
                // The tutorial manager is cleared, with a flag for a failed drop, and the tutorial
                // advances only after a successful registration.
                bool result = registSupporter_Tutorial(surface);
                MonoSingleton<TutorialManager>.instance.setClonedSupporterCardForDrag(null, false, !result);

                if (result)
                    MonoSingleton<TutorialController>.instance.tryNextStep();
            }
            else
                registSupporter(surface);
            
            
            // The base release runs after registration, so the slot is updated before NGUI
            // finishes the drop.
            base.OnDragDropRelease(surface);

            // readyToInsert is invoked only when assigned; Invalid signals the drag has
            // ended.
            if (null != readyToInsert)
                readyToInsert(DataCode.Value.Invalid);

            // Ends the block set on the source card in OnClone.
            _originalAvatarCard.setBlock(false);
        }
    }
}
