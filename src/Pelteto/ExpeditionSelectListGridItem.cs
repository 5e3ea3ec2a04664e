/*
 * Compact avatar card with a success-rate label for the expedition selection list. setAvatarCard
 * places the mini card under parent before filling it.
 */
using UnityEngine;
using System;

namespace Pelteto
{
	public class ExpeditionSelectListGridItem : MonoBehaviour
	{
		[SerializeField]
		Transform parent;

		[SerializeField]
		GUIExpeditionSelcetList guiLinker;

		GameObject _avatarCardObject;
		AvatarCard _avatarCard;

		public void setAvatarCard(AvatarBase avatarBase)
		{
			openCard();
			_avatarCard.setAvatarCard(avatarBase, false);
		}
				
		public void setSuccessRate(float rate)
		{
			// Rates of 40 or less are red, so 40.00% shows red and 40.01% shows white.
			var color = (rate <= 40f) ? Color.red : Color.white;
			guiLinker.successRate.text = Colors.makeColorNGUIText(string.Format("{0:F2}%", rate), color);
		}

		void openCard()
		{
			_avatarCard = GUIObject.activate<AvatarCard>(ref _avatarCardObject, "AvatarCardMini", parent);
		}

		[Serializable]
		public struct GUIExpeditionSelcetList
		{
			public UILabel successRate;
		}
	}
}
