/*
 * Grid cell holding a selectable avatar card, with a selection marker and a blocked state.
 * setAvatarCard must be called first: it creates the card that setBlock uses and sets avatarBase,
 * which _dataCode reads.
 */
using UnityEngine;

namespace Pelteto
{
	public class ExpeditionSelectCardGridItem : MonoBehaviour
	{
		public delegate void CallbackDelegate( ExpeditionSelectCardGridItem item );

		public event CallbackDelegate eventClicked;

		[SerializeField]
		Transform parent;
		
		[SerializeField]
		GameObject selected;

		GameObject _avatarCardObject;
		AvatarCard _avatarCard;

		public bool isBlocked { get; private set; }
		/// <summary>
		/// Selection state lives only in the marker's active flag, so setSelect is the one way to
		/// change it.
		/// </summary>
		public bool isSelected { get { return selected.activeSelf; } }

		public DataCode.Value _dataCode { get { return avatarBase.dataCode; } }
		public AvatarBase avatarBase { get; private set; }

		public void setAvatarCard(AvatarBase avatarBase)
		{
			openCard();
			_avatarCard.setAvatarCard(avatarBase, true);
			this.avatarBase = avatarBase;
		}

		public void setBlock(bool isBlock)
		{
			isBlocked = isBlock;
			_avatarCard.setBlock(isBlock);
		}

		public void setSelect(bool active)
		{
			selected.SetActive(active);
		}

		void openCard()
		{
			_avatarCard = GUIObject.activate<AvatarCard>(ref _avatarCardObject, "AvatarCard", parent);
		}

		public void gevClicked()
		{
			eventClicked(this);
		}
	}
}
