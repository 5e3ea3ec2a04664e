/*
 * Loads one DialogMessageBox at Init and routes all show, hide and back calls to it. Calls made
 * before it loads, or when the prefab has none, do nothing. The static native helpers adapt their
 * simpler callbacks: the OK one calls back with no argument, and the yes/no one calls back with
 * true only for Yes.
 */
using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Forwards message box calls to one DialogMessageBox loaded under this object. The native
    /// popups are shown in the same box, as there is no platform dialog here.
    /// </summary>
    public class CommonMessageBox : MonoSingleton<CommonMessageBox>
    {
        private DialogMessageBox _messageBox = null;

        public DialogMessageBox messageBox { get { return _messageBox; } }

        public bool isOpen { get { return _messageBox != null && _messageBox.isOpen; } }

        public override void Init()
        {
            loadPrefab();
        }

        public void showOk(string message, Action<MessageBoxAction> callback = null)
        {
            if (_messageBox != null)
            {
                _messageBox.showOk(message, callback);
            }
        }

        public void showYesNo(string message, Action<MessageBoxAction> callback)
        {
            if (_messageBox != null)
            {
                _messageBox.showYesNo(message, callback);
            }
        }

        public void showYesNo(string message, string yesText, string noText, Action<MessageBoxAction> callback)
        {
            if (_messageBox != null)
            {
                _messageBox.showYesNo(message, yesText, noText, callback);
            }
        }

        public void showYesNoAnother(int backButtonIndex, string message, string yesText, string noText, string anotherText, Action<MessageBoxAction> callback)
        {
            if (_messageBox != null)
            {
                _messageBox.showYesNoAnother(backButtonIndex, message, yesText, noText, anotherText, callback);
            }
        }

        public void hide()
        {
            if (_messageBox != null)
            {
                _messageBox.hide();
            }
        }

        /// <summary>
        /// Closes an open box as if button buttonIndex were pressed: 0 Yes, 1 No, 2 Another.
        /// </summary>
        public void hide(int buttonIndex)
        {
            // A box that is not open ignores the simulated press.
            if (_messageBox == null || !_messageBox.isOpen)
                return;
            // Any index other than 0 or 2 counts as No, including 1, negative values and larger
            // values.
            if (buttonIndex == 0)
                _messageBox.gevYes();
            else if (buttonIndex == 2)
                _messageBox.gevAnother();
            else
                _messageBox.gevNo();
        }

        public void back()
        {
            // Back runs the box's own back action only when one is set; otherwise it does nothing.
            if (_messageBox != null && _messageBox.backBtnAction != null)
            {
                _messageBox.backBtnAction();
            }
        }

        static public void showNativeOkPoup(string message, Action callback)
        {
            // The box's action is dropped, since the caller only needs to know the box was closed.
            instance.showOk(message, (MessageBoxAction action) => {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// The title has no place in the box, so it goes on the first line of the message.
        /// </summary>
        static public void showNativeYesNoPoup(string message, Action<bool> callback, string title = null, string yesText = null, string noText = null)
        {
            // A title "Notice" with message "Save?" gives "Notice\nSave?". A null or empty title
            // leaves the message as it is.
            string text = string.IsNullOrEmpty(title) ? message : title + "\n" + message;
            instance.showYesNo(text, yesText, noText, (MessageBoxAction action) => {
                if (callback != null)
                {
                    // No, and any other action, give false.
                    callback(action == MessageBoxAction.Yes);
                }
            });
        }

        private void loadPrefab()
        {
            if (_messageBox == null)
            {
                GameObject go = MonoSingleton<ResourceManager>.instance.loadGui("CommonMessageBox");
                go.transform.parent = gameObject.transform;
                go.transform.localPosition = Vector.zero3;
                _messageBox = go.GetComponentInChildren<DialogMessageBox>();
                if (_messageBox != null)
                {
                    // Hidden right after loading, so no empty box shows at start.
                    _messageBox.hide();
                }
            }
        }
    }
}
