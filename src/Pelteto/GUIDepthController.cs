/*
 * Keeps a stack of GUIDepthObject popups. Pushing hides the previous top unless the new object
 * sets doNotClosePrevObject, and popping the top shows the one below again under the same rule.
 * Input handlers are turned off on every push. pop turns them back on only when this stack is
 * empty and DialogBaseOrderController reports no opened dialog.
 */
namespace Pelteto
{
    using System.Collections.Generic;
    using UnityEngine;
    public class GUIDepthController
    {
        private List<GUIDepthObject> _guiDialogObjects = new List<GUIDepthObject>();

        public GUIDepthController() : base()
        {
        }

        public void clear()
        {
            this._guiDialogObjects.Clear();
        }

        public bool hasOpenedPopup()
        {
            return this._guiDialogObjects.Count > 0;
        }

        /// <summary>
        /// Only the order changes; neither object is activated or deactivated, so the new top may
        /// still be hidden.
        /// </summary>
        public void swapLastTwoObject()
        {
            int count = this._guiDialogObjects.Count;
            if (count < 2)
            {
                return;
            }

            GUIDepthObject temp = this._guiDialogObjects[count - 1];
            this._guiDialogObjects[count - 1] = this._guiDialogObjects[count - 2];
            this._guiDialogObjects[count - 2] = temp;
        }

        public bool checkLastOne(GUIDepthObject obj)
        {
            return obj == peek();
        }

        /// <summary>
        /// A playing tutorial blocks this; otherwise the top object closes itself through its
        /// closeEvent or by deactivating.
        /// </summary>
        public void back()
        {
            if (MonoSingleton<TutorialManager>.hasInstance() && MonoSingleton<TutorialManager>.instance.isPlaying())
            {
                return;
            }
            else
            {
                var obj = this.peek();
                if (null != obj)
                {
                    obj.closeGUIObject();
                }
            }
        }

        /// <summary>
        /// Returns false when obj is already the top. The count is at least one after the Add, so
        /// the input handlers are always switched off here.
        /// </summary>
        public bool push(GUIDepthObject obj)
        {
            if (obj != this.peek())
            {
                obj.activate(true);
                this._guiDialogObjects.Add(obj);

                int index = this._guiDialogObjects.Count - 1;
                if (index > 0 && !obj.doNotClosePrevObject)
                {
                    if (null != _guiDialogObjects[index - 1])
                        this._guiDialogObjects[index - 1].activate(false);
                }

                if (this._guiDialogObjects.Count > 0)
                {
                    if (MonoSingleton<InputManager>.hasInstance())
                    {
                        MonoSingleton<InputManager>.instance.setEventHandlers(false, false);
                    }
                }

                this.monitor();
                return true;
            }

            return false;
        }

        public void pop(GUIDepthObject obj)
        {
            if (obj == this.peek())
            {
                this.peek().activate(false);
                this._guiDialogObjects.RemoveAt(_guiDialogObjects.Count - 1);
                // The popped object's flag decides: if it had doNotClosePrevObject, push never hid
                // the one below, so it is not reactivated.
                this.focusObject(obj);
                this.monitor();
            }

            var cont = Singleton<DialogBaseOrderController>.instance;
            if (_guiDialogObjects.Count <= 0 && !cont.hasOpenedDialog())
            {
                if (!MonoSingleton<InputManager>.hasInstance())
                {
                    return;
                }

                // Input returns only in the square or an unfinished play session, and isSquare is
                // passed through as the second flag.
                bool isSquare = MonoSingleton<SquareManager>.hasInstance();
                if (isSquare || (MonoSingleton<PlayManager>.hasInstance()
                    && !MonoSingleton<PlayManager>.instance.isFinished))
                {
                    MonoSingleton<InputManager>.instance.setEventHandlers(true, isSquare);
                }
            }
        }

        void focusObject(GUIDepthObject obj)
        {
            var pop = this.peek();
            if (null != pop && !obj.doNotClosePrevObject)
            {
                pop.activate(true);
            }
        }

        GUIDepthObject peek()
        {
            return _guiDialogObjects.Count > 0 ? _guiDialogObjects[_guiDialogObjects.Count - 1] : null;
        }

        void monitor()
        {
        }
    }
}
