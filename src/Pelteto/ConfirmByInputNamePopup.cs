/*
 * Text-entry confirmation popup: setPopup fills the labels, clears the input, stores the callbacks
 * and shows it. Confirm passes the typed text on only when it is not empty; cancel runs its own
 * callback. Both then hide the popup, and OnEnable clears the input on every show.
 */
using UnityEngine;

namespace Pelteto
{
	public class ConfirmByInputNamePopup : MonoBehaviour
	{
		[System.Serializable]
		private struct GUIConfirmByInputName
		{
			public UILabel title;
			public UILabel inputDesc;
			public UILabel contents;
			public UILabel confirmButton;
			public GameObject cancelButton;
	
			public UIInput inputs;
		}
		
		[SerializeField] GUIConfirmByInputName guiLinker;
		
		System.Action<string> _confirmCallback = null;
		System.Action _cancelCallback = null;
		
		void OnEnable()
		{
			guiLinker.inputs.value = string.Empty;
		}
		
		public void setPopup(string title, string inputDesc, string contents, string buttonLabel, bool showCancelButton = false, System.Action<string> confirmCallback = null, System.Action cancelCallback = null)
		{
			guiLinker.title.text = title;
			guiLinker.inputDesc.text = inputDesc;
			guiLinker.contents.text = contents;
			guiLinker.confirmButton.text = buttonLabel;
			guiLinker.cancelButton.SetActive(showCancelButton);
	
			guiLinker.inputs.value = string.Empty;
			
			_confirmCallback = confirmCallback;
			_cancelCallback = cancelCallback;
			
			gameObject.SetActive(true);
		}
		
		public void gevConfirm()
		{
			// An empty entry shows a message and keeps the popup open without calling back.
			if (string.IsNullOrEmpty(guiLinker.inputs.value))
			{
				CommonMessageBox.instance.showOk(L10n.getText("txt_msg_input_empty"), null);
				return;
			}
			
			if (_confirmCallback != null)
				_confirmCallback(guiLinker.inputs.value);
				
			gameObject.SetActive(false);
		}
		
		public void gevCancel()
		{
			if (_cancelCallback != null)
				_cancelCallback();
			
			gameObject.SetActive(false);
		}
	}
}
