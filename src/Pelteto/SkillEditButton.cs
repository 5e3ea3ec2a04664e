/*
 * One slot in a skill-point editor. setSkillButton binds a Skill and two DialogSkillEdit
 * callbacks: one shows a tooltip, the other returns the points still unspent. initSlot shows a
 * locked placeholder, and hideSlot hides the slot. Points added this session sit in _addedPoint as
 * raw SP, and each level costs _useSp, so the previewed level is skill level + _addedPoint /
 * _useSp. Each point change reruns setLevel, which redraws the label and decides whether add and
 * subtract can be used.
 */
namespace Pelteto {
    using Ionic.Zip;
    using Newtonsoft.Json;
    using Pelteto;
    using System;
    using System.Security.Cryptography;
    using System.Xml.Serialization;
    using UnityEngine;
    using UnityEngine.Purchasing;

    public class SkillEditButton : MonoBehaviour {
        [SerializeField]
        private GUISkillEditButton guiSkillBtn;
        /// <summary>
        /// setLevel copies this from the skill, so destLevel only means something after the slot
        /// has been bound and drawn.
        /// </summary>
        private int _currnetLevel;
        public int slotIndex { get; private set; }
        public int addedPoint {
            get {
                return 
                    this._addedPoint;
            }
        }

        /// <summary>
        /// Target level, e.g. an active skill at level 5 with 6 added SP at 2 SP per level gives 5
        /// + 3 = 8, cast to byte.
        /// </summary>
        public byte destLevel {
            get {
                return (byte) (this._currnetLevel + (this._addedPoint / this._useSp));
            }
        }

        public void initSlot() {
            // The placeholder is not alive, so resetPoint and lockAddPoint skip it. Its add,
            // subtract and skill buttons are all disabled.
            this._isAliveSlot = false;
            base.gameObject.SetActive(true);
            this.guiSkillBtn.skillLevel.text = string.Empty;
            this.guiSkillBtn.skillIcon.spriteName = "SKL_Lock";
            this.guiSkillBtn.skillName.text = string.Empty;
            this.guiSkillBtn.skillPoint.text = string.Empty;
            this.lockAddBtn(true);
            this._addedPoint = 0;
            this.lockSubtractBtn();
            this.lockSkillBtn(true);
        }

        public void setSkillButton(int index, Skill skill, DialogSkillEdit.dShowSkillTooltip showSkillTooltip, DialogSkillEdit.dGetRemainPoint getRemainPoint, int addedPoint = 0) {
            this._skill = skill;
            // The cap and the per-level cost must be set before resetPoint, because setLevel
            // divides by _useSp and compares the result with _maxLevel.
            this.setMaxLevelAndUseSp(skill);
            this.slotIndex = index;
            this._showSkillTooltip = showSkillTooltip;
            this._getRemainPoint = getRemainPoint;
            this._isAliveSlot = true;
            base.gameObject.SetActive(true);
            // The remaining points come from the dialog callback and decide whether add is
            // allowed. addedPoint can restore an allotment that is still pending.
            this.resetPoint(this._getRemainPoint(), addedPoint);
            KeyValue skillIconInfo = skill.skillGroupTemplate.getSkillIconInfo();
            Gui.setSprite(this.guiSkillBtn.skillIcon, skillIconInfo);
            this.guiSkillBtn.skillName.text = L10n.getDataCodeName(skill.skillGroupTemplate.skillGroupCode, null);
            this.lockSubtractBtn();
            this.lockSkillBtn(false);
        }

        public void hideSlot() {
            this._isAliveSlot = false;
            base.gameObject.SetActive(false);
        }

        /// <summary>
        /// Sets the pending allotment. Only bound slots are redrawn, so a placeholder keeps its
        /// cleared look.
        /// </summary>
        public void resetPoint(int remainPoint, int addedPoint = 0) {
            this._addedPoint = addedPoint;
            if (this._isAliveSlot) {
                this.setLevel(remainPoint);
            }
        }

        public void lockAddPoint(bool pointLock) {
            if (this._isAliveSlot) {
                // Uses the same cap test as setLevel, combined with an outside lock such as the
                // dialog having no points left.
                int num = this._skill.level + (this._addedPoint / this._useSp);
                bool btnLock = num >= this._maxLevel;
                this.lockAddBtn(btnLock || pointLock);
            }
        }

        private void setMaxLevelAndUseSp(Skill skill) {
            // Active and transform-active skills cap at 20 levels at 2 per level, passive at 10
            // levels at 1, combo at 1 level. Transform types are labelled TSP in their own color.
            // A skill matching no branch keeps the cap and cost the slot had before.
            if (skill.isActive) {
                this._maxLevel = 20;
                this._useSp = 2;
                this.guiSkillBtn.skillPoint.text = string.Format(Colors.skillPointColor, "SP " + this._useSp.ToString());
            } else if (skill.isPassvie) {
                this._maxLevel = 10;
                this._useSp = 1;
                this.guiSkillBtn.skillPoint.text = string.Format(Colors.skillPointColor, "SP " + this._useSp.ToString());
            } else if (skill.isTransformActive) {
                this._maxLevel = 20;
                this._useSp = 2;
                this.guiSkillBtn.skillPoint.text = string.Format(Colors.transSkillPointColor, "TSP " + this._useSp.ToString());
            } else if (skill.isCombo) {
                this._maxLevel = 1;
                this._useSp = 1;
                // A combo shows a cost of 0, labelled SP for the avatar's own combo group and TSP
                // otherwise.
                if (this.isNormalCombo()) {
                    this.guiSkillBtn.skillPoint.text = string.Format(Colors.skillPointColor, "SP " + 0);
                } else {
                    this.guiSkillBtn.skillPoint.text = string.Format(Colors.transSkillPointColor, "TSP " + 0);
                }
            }
        }

        private void setLevel(int remainPoint) {
            // e.g. a passive skill at level 7 with 2 added SP shows "9 / 10". At "10 / 10" the
            // label turns red and add locks.
            this._currnetLevel = this._skill.level;
            int num = this._skill.level + (this._addedPoint / this._useSp);
            bool btnLock = num >= this._maxLevel;
            string text = $"{num} / {this._maxLevel}";
            if (btnLock) {
                text = Colors.makeColorNGUIText(text, Color.red);
            }
            // Add also locks when the remaining points cannot pay for one more level, e.g. 1 point
            // left for a 2-SP active skill.
            this.lockAddBtn(btnLock || (remainPoint < this._useSp));
            this.lockSubtractBtn();
            this.guiSkillBtn.skillLevel.text = text;
        }

        private void lockSkillBtn(bool btnLock) {
            // The collider is switched along with the button, so the object also stops receiving
            // touches. A Collider must be present.
            this.guiSkillBtn.skillBtn.enabled = !btnLock;
            this.guiSkillBtn.skillBtn.gameObject.GetComponent<Collider>().enabled = !btnLock;
        }

        private void lockAddBtn(bool btnLock) {
            // The sprite swap gives the disabled button its own look.
            if (btnLock) {
                this.guiSkillBtn.addBtn.normalSprite = this.guiSkillBtn.deactiveAddButtonSprite;
            } else {
                this.guiSkillBtn.addBtn.normalSprite = this.guiSkillBtn.activeAddButtonSprite;
            }
            this.guiSkillBtn.addBtn.enabled = !btnLock;
            this.guiSkillBtn.addBtn.gameObject.GetComponent<Collider>().enabled = !btnLock;
        }

        private void lockSubtractBtn() {
            // Subtract works only while this session has added points, so the level cannot drop
            // below the skill's saved level.
            bool flag = this._addedPoint <= 0;
            if (flag) {
                this.guiSkillBtn.subtractBtn.normalSprite = this.guiSkillBtn.deactiveSubtractButtonSprite;
            } else {
                this.guiSkillBtn.subtractBtn.normalSprite = this.guiSkillBtn.activeSubtractButtonSprite;
            }
            this.guiSkillBtn.subtractBtn.enabled = !flag;
            this.guiSkillBtn.subtractBtn.gameObject.GetComponent<Collider>().enabled = !flag;
        }

        public void setFocus(bool isFilled) {
            this.guiSkillBtn.skillFocus.Set(isFilled, true);
            if (isFilled) {
                // Focusing shows the tooltip with the number of levels added so far.
                this._showSkillTooltip(this._skill, this._addedPoint / this._useSp);
            }
        }

        private void setBaseSprite(bool isActiveSkill) {
            if (isActiveSkill) {
                this.guiSkillBtn.skillBase.spriteName = "SkillBase_B";
                this.guiSkillBtn.btnBase.spriteName = "SkillBase2";
            } else {
                this.guiSkillBtn.skillBase.spriteName = "SkillBase_C";
                this.guiSkillBtn.btnBase.spriteName = "SkillBase2_2";
            }
        }

        private bool isNormalCombo() {
            // A combo counts as normal when its group equals the active avatar's combo skill
            // group.
            uint comboSkillGroup = Singleton<Account>.instance.activeAvatar.playerTemplate.entry.combo_skill_group;
            if (comboSkillGroup == this._skill.groupCode) {
                return true;
            }
            return false;
        }

        public void gevShowSkillInfo() {
            this._showSkillTooltip(this._skill, this._addedPoint / this._useSp);
        }

        public void gevAddPoint() {
            this.guiSkillBtn.skillFocus.Set(true, true);
            // Adds one level's cost. The remaining points are read after the change, and setLevel
            // uses them to decide whether another add fits.
            this._addedPoint += this._useSp;
            this._showSkillTooltip(this._skill, this._addedPoint / this._useSp);
            int remainPoint = this._getRemainPoint();
            this.setLevel(remainPoint);
        }

        public void gevSubtractPoint() {
            this.guiSkillBtn.skillFocus.Set(true, true);
            // The subtract lock in setLevel keeps this from taking _addedPoint below zero.
            this._addedPoint -= this._useSp;
            this._showSkillTooltip(this._skill, this._addedPoint / this._useSp);
            int remainPoint = this._getRemainPoint();
            this.setLevel(remainPoint);
        }

        /// <summary>
        /// True only for a slot bound to a skill. Unbound slots skip point updates.
        /// </summary>
        private bool _isAliveSlot;
        private DialogSkillEdit.dShowSkillTooltip _showSkillTooltip;
        private DialogSkillEdit.dGetRemainPoint _getRemainPoint;

        private Skill _skill;
        private int _addedPoint;
        private int _maxLevel;
        /// <summary>
        /// Because it starts at 1, the divisions by _useSp never divide by zero, and
        /// setMaxLevelAndUseSp only ever assigns nonzero values.
        /// </summary>
        private int _useSp = 1;

        /// <summary>
        /// UI references set in the inspector. The sprite names switch the add and subtract buttons
        /// between their usable and disabled looks.
        /// </summary>
        [Serializable]
        public struct GUISkillEditButton {
            public UISprite skillIcon;
            public Animation skillEffect;
            public UISprite skillBase;
            public UISprite btnBase;
            public UIButton skillBtn;
            public UIButton addBtn;
            public string activeAddButtonSprite;
            public string deactiveAddButtonSprite;
            public UIButton subtractBtn;
            public string activeSubtractButtonSprite;
            public string deactiveSubtractButtonSprite;
            public UILabel skillName;
            public UILabel skillLevel;
            public UILabel skillPoint;
            public UIToggle skillFocus;
            public GameObject selectSprite;
        }
    }
}
