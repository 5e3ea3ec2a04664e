/*
 * Shows one supporter's avatar card and stats in a dialog slot, and passes that slot on when its
 * detail view is requested. regist or registWithoutLoadAvatar stores the slot and supporter code.
 * update fills the card and the optional guiLinker widgets from a Supporter, or hides the whole
 * object when there is none. gevOpenDetailView raises openDetailView with whatever slot was stored
 * last, which is null if neither register method has run.
 */
namespace Pelteto
{
	using System;
	using UnityEngine;

	public class DialogMainSupporter : MonoBehaviour
	{
		[UnityEngine.SerializeField]
		private Transform avatarCardTransform;
		private GameObject _avatarCardObject;
		private AvatarCard _avatarCard;
		public SupporterMain guiLinker;
		private NormalPartySlot slot;
		public DataCode.Value supporterCode;

		/// <summary>
		/// The empty default handler lets gevOpenDetailView raise the event without a null check
		/// even when nothing has subscribed.
		/// </summary>
		public event Action<NormalPartySlot> openDetailView = delegate(NormalPartySlot slot)
		{
		};

		public void registWithoutLoadAvatar(NormalPartySlot slotValue, DataCode.Value value)
		{
			slot = slotValue;
			supporterCode = value;
		}

		public void regist(NormalPartySlot slotValue, DataCode.Value value)
		{
			slot = slotValue;
			supporterCode = value;
		}

		public void update(Supporter supporter, bool isLongCard = true)
		{
			// A null supporter or a data code of 0 both mean an empty slot: the object is hidden
			// and no widget is touched.
			if (supporter == null || supporter.dataCode == 0) {
				gameObject.SetActive(false);
				return;
			}

			gameObject.SetActive(true);
			NpcTemplate template = supporter.npcTemplate;
			// The card object is passed by ref, so activate can store in _avatarCardObject the
			// object it uses under avatarCardTransform.
			_avatarCard = GUIObject.activate<AvatarCard>(ref _avatarCardObject, "AvatarCard", avatarCardTransform);
			_avatarCard.updateSupporterContents(supporter.npcTemplate, supporter, isLongCard, true);

			// Each widget on guiLinker is optional and is skipped when null, but guiLinker itself
			// must be assigned.
			if (null != guiLinker.exp) {
				guiLinker.exp.value = supporter.currentExpRatio;
			}

			if (null != guiLinker.expValue) {
				// F2 keeps two decimals, so a ratio of 0.4567 becomes 45.67 and shows as "45.67%".
				guiLinker.expValue.text = string.Format("{0:F2}%", supporter.currentExpRatio * 100f);
			}

			if (null != guiLinker.battlePower) {
				// N0 adds group separators and drops decimals, so a power of 12345 shows as
				// "12,345" under a culture that uses commas.
				guiLinker.battlePower.text = string.Format("{0} {1:N0}", L10n.getText("txt_ui_battlepower"), MonoSingleton<GameManager>.instance.getAvatarBaseBattlePower(supporter));
			}

			if (null != guiLinker.roleSprite) {
				guiLinker.roleSprite.spriteName = ContentHelper.Supporter.getMarkByType(template.roleType);
			}

			if (null != guiLinker.roleLabel) {
				guiLinker.roleLabel.text = string.Format("{0} {1}", SubRoleType.getString(template.subRoleType), ContentHelper.Supporter.getTextByType(template.roleType));
			}

			if (null != guiLinker.elementSprite) {
				guiLinker.elementSprite.spriteName = Elements.getIconName(template.elementType);
			}

			if (null != guiLinker.elementLabel) {
				guiLinker.elementLabel.text = ContentHelper.Etc.getElementName(template.elementType, true);
			}
		}

		public void gevEquip()
		{
		}

		public void gevUnRegist()
		{
		}

		public void gevOpenDetailView()
		{
			openDetailView(slot);
		}
	}
}
