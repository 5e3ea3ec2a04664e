/*
 * Runs the popup that raises a supporter's active skill level by spending element essence.
 * setTargetAvatar sets both the current (default) and target levels to the supporter's present
 * skill level and redraws. The plus and minus callbacks keep the target between the current level
 * and the SupporterSkillTable template count. Apply checks the essence, asks for payment
 * confirmation and then sends the request; the reply updates the level and inventory and reloads
 * through setTargetAvatar. Close needs setDialogEquipment to have been called.
 */
using UnityEngine;
using Pelteto;
using Pelteto.Protocol;

namespace Pelteto
{
    public class SupporterSkillLevelUpPopup : MonoBehaviour
    {
        [SerializeField] UISprite skillIcon;
        [SerializeField] UILabel title;
        [SerializeField] UILabel level;
        [SerializeField] UILabel activation;
        [SerializeField] UILabel type;
        [SerializeField] UILabel effectRange;
        [SerializeField] UILabel coolTime;
        [SerializeField] UILabel consumeCP;
        [SerializeField] UILabel earnCP;
        [SerializeField] UILabel desc;

        [SerializeField] UISprite essenceIcon;
        [SerializeField] UILabel essenceName;              
        [SerializeField] UILabel retainUsingCounts;
        [SerializeField] UILabel targetUseCounts;

        Supporter _supporter;
        NpcTemplate _npcTemplate;
        SkillGroupTemplate _activeSkillGroupTemplate;
        
        int _targetActiveSkillLevel;
        int _defaultActiveSkillLevel;
        int _defaultElementEssenceCount;

        DialogEquipment _dialogEquipment;

        public int targetActiveSkillLevel { get { return _targetActiveSkillLevel; } }
        public Supporter supporter { get { return _supporter; } }

        /// <summary>
        /// A supporter with no active skill counts as level 1. The target is reset to the current
        /// level, so any pending increase is dropped.
        /// </summary>
        public void setTargetAvatar(DataCode.Value supporterCode)
        {
            _supporter = Account.instance.getSupporter(supporterCode);
            _npcTemplate = BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.getTemplate(_supporter.dataCode);
            _defaultActiveSkillLevel = 1;
            if (null != _supporter.activeSkill)
                _defaultActiveSkillLevel = _supporter.activeSkill.level;
            _targetActiveSkillLevel = _defaultActiveSkillLevel;

            updateContents();
        }

        public void setDialogEquipment(DialogEquipment dialogEquipment)
        {
            _dialogEquipment = dialogEquipment;
        }

        /// <summary>
        /// Wraps the value in one colour markup when it differs from the default and another when
        /// it is the same.
        /// </summary>
        private string getChangedColorString(int defaultValue, int currValue)
        {
            if (defaultValue != currValue)
                return string.Format("[49EE30]{0}[-]", currValue);
            else
                return string.Format("[FFFFFF]{0}[-]", currValue);            
        }

        private void updateContents()
        {
            DataCode.Value activeSkillCode = _npcTemplate.getSupportersActiveSkill();

            _activeSkillGroupTemplate = BaseDataTable<SkillGroupTable, SkillGroupTemplate, DataCode.Value>.instance.getTemplate(activeSkillCode);
            KeyValue keyValue = _activeSkillGroupTemplate.getSkillIconInfo();
            Gui.setSprite(this.skillIcon, keyValue);
            this.title.text = L10n.getDataCodeName(_activeSkillGroupTemplate.skillGroupCode);

            // Range, cooldown and CP values are read at the current level; only the level label
            // and the description reflect the target.
            SkillTemplate skillTemplate = BaseDataTable<SkillTable, SkillTemplate, DataCode.Value>.instance.getTemplate(SkillCode.make(_activeSkillGroupTemplate.skillGroupCode, _defaultActiveSkillLevel));
            this.level.text = getChangedColorString(_defaultActiveSkillLevel, _targetActiveSkillLevel);
            this.activation.text = ContentHelper.Skill.getCategoryName(SkillCategory.Value.Active);
            this.type.text = ContentHelper.Skill.getRoleTypeName(skillTemplate.skillRoleType);
            this.effectRange.text = skillTemplate.entry.effective_distance.ToString();
            this.coolTime.text = skillTemplate.entry.cooldown_time.ToString();
            this.consumeCP.text = skillTemplate.entry.cp_use.ToString();
            this.earnCP.text = skillTemplate.entry.cp_get.ToString();

            // The description uses the upgrade highlight colour only while the target is above the
            // current level.
            Color color = (_targetActiveSkillLevel - _defaultActiveSkillLevel) > 0 ? Colors.itemUpper : Colors.normalColor;
            string descTxt = L10n.parseSubDescText(_activeSkillGroupTemplate.skillGroupCode, _targetActiveSkillLevel, color, _supporter.currentLevel,
                showDetailLevel: 4);
            string[] lines = ContentHelper.Etc.divideString(descTxt, "\n");
            lines = ContentHelper.Etc.changeNormalColor(lines, Colors.skillSubDescNormal);

            // The recoloured lines are joined again with "\n", for example ["a","b"] gives "a\nb".
            // With no lines, the accumulator stays null.
            string[] finalDesc = new string[1];
            for (int i = 0; i < lines.Length; ++i)
            {
                finalDesc[0] += lines[i];
                if ((i + 1) < lines.Length)
                    finalDesc[0] += "\n";
            }
            this.desc.text = finalDesc[0];

            ElementType supporterElement = _npcTemplate.elementType;
            essenceIcon.spriteName = ContentHelper.Essence.getEssenceIconName(supporterElement);
            // The essence item code comes from the Essence minor code and the supporter's element.
            DataCode.Value essenceCode = ConsumableItemCode.getDataCode((ushort)ConsumableItemMinorCode.Essence, (ushort)supporterElement);
            essenceName.text = L10n.getDataCodeName(essenceCode);
            int retainedEssenceCount = Account.instance.inventory.getConsumeItemAmount(essenceCode);
            // The cost covers going from the current level to the target. When the retained amount
            // is smaller (for example 5 against 8), the required amount is wrapped in colour
            // markup.
            int requestEssence = SupporterSkillTable.getRequestEssence(_defaultActiveSkillLevel, _targetActiveSkillLevel);
            retainUsingCounts.text = string.Format("{0} / {1:N0}", L10n.toIntString<int>(retainedEssenceCount), 
                (retainedEssenceCount >= requestEssence ) ? L10n.toIntString<int>(requestEssence) : string.Format("[FF0000]{0}[-]", L10n.toIntString<int>(requestEssence)));
            targetUseCounts.text = string.Format("Lv{0}", _targetActiveSkillLevel);            
        }

        private void updateResult(SupporterSkillLevelupResult result)
        {
            // The server's level is applied and its consumption is taken from the local inventory.
            // setTargetAvatar then resets the current and target levels, so the message below
            // shows the new level.
            _supporter.setActiveSkillLevel(result.level);

            var account = Account.instance;
            DataCode.Value essenceCode = ConsumableItemCode.getDataCode((ushort)ConsumableItemMinorCode.Essence, (ushort)_npcTemplate.elementType);            
            account.inventory.decreaseAmount(essenceCode, result.consumptionCount);

            setTargetAvatar(_supporter.dataCode);

            AlertMessage.showBottomMessage(string.Format(L10n.getText("txt_alert_msg_supporter_skill_level_up"),
                L10n.getDataCodeName(_activeSkillGroupTemplate.skillGroupCode), _targetActiveSkillLevel), Color.green, 1f);
        }

        private void ackSupporterSkillLevelUp(RequestResultCode result, SupporterSkillLevelupResult value, System.Action retryCallback)
        {
            if (SessionManager.isOK(result))
            {
                updateResult(value);
            }
            else
            {
                // Failures go to SessionManager's error handling, together with the retry
                // callback.
                MonoSingleton<SessionManager>.instance.requestErrorAction(result, retryCallback, null);
            }
        }

        private void reqSupporterSkillLevelUp()
        {
            MonoSingleton<SessionManager>.instance.supporterSkillLevelUp(Account.instance.id, (uint)_supporter.dataCode, _defaultActiveSkillLevel, _targetActiveSkillLevel, ackSupporterSkillLevelUp);
        }

        // NGUI Call Functions
        public void gevSubtraction()
        {
            // The target never drops below the current level; at that level, pressing minus
            // changes nothing.
            _targetActiveSkillLevel--;
            if (_defaultActiveSkillLevel > _targetActiveSkillLevel)
                _targetActiveSkillLevel = _defaultActiveSkillLevel;

            updateContents();
        }

        public void gevAddition()
        {
            _targetActiveSkillLevel++;
            // The upper limit is the SupporterSkillTable template count. For example, with 10
            // templates a target of 11 is held at 10.
            if (BaseDataTable<SupporterSkillTable, SupporterSkillTemplate, string>.instance.templateCount < _targetActiveSkillLevel)
                _targetActiveSkillLevel = BaseDataTable<SupporterSkillTable, SupporterSkillTemplate, string>.instance.templateCount;

            updateContents();
        }

        public void gevApplyLevelUp()
        {
            // Nothing happens unless the target is above the current level.
            if (_defaultActiveSkillLevel >= _targetActiveSkillLevel)
                return;

            ElementType supporterElement = _npcTemplate.elementType;
            DataCode.Value essenceCode = ConsumableItemCode.getDataCode((ushort)ConsumableItemMinorCode.Essence, (ushort)supporterElement);
            int retainedEssence = Account.instance.inventory.getConsumeItemAmount(essenceCode);
            int lossOfEssence = SupporterSkillTable.getRequestEssence(_defaultActiveSkillLevel, _targetActiveSkillLevel);

            if (retainedEssence < lossOfEssence)
            {
                MonoSingleton<CommonMessageBox>.instance.showOk(string.Format(L10n.getText("txt_warning_essence_not_enough_type"), L10n.getDataCodeName(essenceCode), ContentHelper.Etc.getElementName(supporterElement, true)), (System.Action<MessageBoxAction>)null);
                return;
            }

            // The payment method is derived from the element value with a fixed offset.
            PaymentMethod payMethod = (PaymentMethod)((int)supporterElement + 90);
            MonoSingleton<CommonPayBox>.instance.purchaseTextOnly(payMethod, (uint)lossOfEssence, L10n.getText("txt_ui_skill_level_up"),
                string.Format(L10n.getText("txt_msg_skill_level_up"), L10n.getDataCodeName(_activeSkillGroupTemplate.skillGroupCode), L10n.getText("txt_ui_skill_level_up"), _defaultActiveSkillLevel, _targetActiveSkillLevel), 
                (PaymentMessageBoxAction actionType) =>
                {
                    // The server request is sent only after the pay box reports PaySuccess.
                    if (PaymentMessageBoxAction.PaySuccess == actionType)
                        reqSupporterSkillLevelUp();
                }, 
                null);
        }

        public void gevClose()
        {
            // Needs setDialogEquipment to have been called first, so the equipment dialog can
            // reload this supporter before the popup hides.
            _dialogEquipment.reloadAvatar(_supporter.dataCode);
            this.gameObject.SetActive(false);
        }
    }
}
