/*
 * Confirmation popup for a guild mark change: setPopup shows the old and new mark sprites, the
 * payment icon and the cost, and keeps one callback. Confirm runs that callback and hides the
 * popup, while close only hides it.
 */
using UnityEngine;

namespace Pelteto
{
	public class ConfirmChangeGuildMarkPopup : MonoBehaviour
	{
		[System.Serializable]
		private struct GUIConfirmChangeGuildMark
		{
			public UISprite before;
			public UISprite after;
			public UILabel desc;
			public UISprite payType;
			public UILabel cost;
		}
		
		[SerializeField] GUIConfirmChangeGuildMark guiLinker;
		
		System.Action _confirmCallback = null;		
		
		public void setPopup(string beforeName, string afterName, PaymentMethod payMethod, uint cost, System.Action confirmCallback)
		{
			gameObject.SetActive(true);
			
			guiLinker.before.spriteName = beforeName;
			guiLinker.after.spriteName = afterName;
			
			guiLinker.desc.text = string.Format(L10n.getText("txt_msg_guild_change_mark_desc"), L10n.getText("txt_ui_cash"), cost);
			guiLinker.payType.atlas = MonoSingleton<ResourceManager>.instance.loadAtlas("etcItem");
			guiLinker.payType.spriteName = IconPayment.getPaymentIcon(payMethod);
			guiLinker.cost.text = L10n.toIntString(cost);
			
			_confirmCallback = confirmCallback;
		}

		/// <summary>
		/// The callback runs before the popup hides, and only when confirmed and set.
		/// </summary>
		void closePopup(bool confirm)
		{
			if (confirm == true && _confirmCallback != null)
				_confirmCallback();
		
			gameObject.SetActive(false);
		}
		
		#region Event
		public void gevConfirmChange()
		{
			closePopup(true);
		}
		
		public void gevClose()
		{
			closePopup(false);
		}
		#endregion
	}
}
