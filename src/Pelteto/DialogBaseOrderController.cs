/*
 * Keeps an ordered stack of open DialogBase menus in which only the top entry is active and
 * receives popups. push deactivates the previous top and activates the new one. pop and swap
 * remove or replace the top, and pop reactivates whatever is exposed. Each of these reports the
 * resulting top menu type to DialogMenuManager. Global input handlers are switched off while more
 * than one dialog or a popup is open, and pop switches them back on once at most one dialog and no
 * popup remain.
 */
namespace Pelteto
{
    using System.Collections.Generic;
    public class DialogBaseOrderController : Singleton<DialogBaseOrderController>
    {
        /// <summary>
        /// The last element is the top, as read by peek; push and swap append entries, and pop
        /// removes them from the end.
        /// </summary>
        List<DialogBase> _dialogObjects = new List<DialogBase>();

        public DialogBaseOrderController() : base()
        {
        }

        /// <summary>
        /// Every non-null entry is deactivated and has its popups cleared before the list is
        /// emptied; no menu type is reported and input handlers are left untouched.
        /// </summary>
        public void clear()
        {
            for (int i = 0, size = this._dialogObjects.Count; i < size; i++)
            {
                if (null != this._dialogObjects[i])
                {
                    this._dialogObjects[i].onDeactivateDialogMenu();
                    this._dialogObjects[i].clearPopups();
                }
            }

            this._dialogObjects.Clear();
        }

        /// <summary>
        /// Only the first entry with a matching menuType is handled. If it is the top, the work
        /// goes through back, so an open popup on it is closed instead and nothing happens during a
        /// tutorial. A lower entry is removed without any activate or deactivate call.
        /// </summary>
        public void removeDialog(SceneSubType type)
        {
            for (int i = 0, size = _dialogObjects.Count; i < size; i++)
            {
                if (type == _dialogObjects[i].menuType)
                {
                    if (peek() == _dialogObjects[i])
                    {
                        back();
                    }
                    else
                    {
                        _dialogObjects.Remove(_dialogObjects[i]);
                    }

                    return;
                }
            }
        }

        public bool hadOpenedMenu(SceneSubType type)
        {
            for (int i = 0, size = _dialogObjects.Count; i < size; i++)
            {
                if (type == this._dialogObjects[i].menuType)
                {
                    return true;
                }
            }

            return false;
        }

        public int dialogCount()
        {
            return this._dialogObjects.Count;
        }

        /// <summary>
        /// In the square scene the first dialog is not counted, so one dialog there gives false and
        /// two give true; elsewhere any dialog counts.
        /// </summary>
        public bool hasOpenedDialog()
        {
            if (MonoSingleton<SceneManager>.hasInstance() && MonoSingleton<SceneManager>.instance.isSquare)
            {
                return _dialogObjects.Count > 1;
            }

            return _dialogObjects.Count > 0;
        }

        public bool hasOpenedPopup()
        {
            DialogBase obj = peek();
            if (null != obj)
            {
                return obj.hasOpendPopup();
            }

            return false;
        }

        /// <summary>
        /// A popup on the top dialog is closed first, even while a tutorial plays; otherwise a
        /// playing tutorial blocks closing, and only then is the top dialog asked to close itself.
        /// </summary>
        public void back()
        {
            if (this.hasOpenedPopup())
            {
                this.peek().closePopup();
            }
            else if (MonoSingleton<TutorialManager>.hasInstance() && MonoSingleton<TutorialManager>.instance.isPlaying())
            {
                return;
            }
            else
            {
                DialogBase obj = this.peek();
                if (obj == null)
                {
                    return;
                }

                obj.closeDialogMenu();
            }
        }

        /// <summary>
        /// Returns false for null or for the dialog already on top, so pushing twice does not
        /// duplicate it. With isOverwritePrevMenu the deactivated previous top is also dropped from
        /// the stack, so for example stack A,B followed by push(C, true) leaves A,C.
        /// </summary>
        public bool push(DialogBase obj, bool isOverwritePrevMenu)
        {
            if (obj == this.peek() || null == obj)
            {
                return false;
            }

            this._dialogObjects.Add(obj);
            if (MonoSingleton<DialogMenuManager>.hasInstance())
            {
                MonoSingleton<DialogMenuManager>.instance.setNextMenu(obj.menuType);
            }

            if (_dialogObjects.Count > 1)
            {
                int last = _dialogObjects.Count - 1;
                DialogBase prevObj = this._dialogObjects[last - 1];
                if (null != prevObj)
                {
                    prevObj.onDeactivateDialogMenu();
                    prevObj.activate(false);
                    prevObj.closedByOtherMenu();
                    if (isOverwritePrevMenu)
                    {
                        this._dialogObjects.RemoveAt(last - 1);
                    }
                }
            }

            obj.activate(true);
            obj.onActivateDialogMenu();

            // After the Add the count is at least one, so handlers go off only for a second dialog
            // or for a popup already open on the new top.
            if (this._dialogObjects.Count > 1 || this.hasOpenedPopup())
            {
                if (MonoSingleton<InputManager>.hasInstance())
                {
                    MonoSingleton<InputManager>.instance.setEventHandlers(false, false);
                }
            }

            this.monitor();
            return true;
        }

        /// <summary>
        /// The stack changes only when obj is the top, but the input check below runs for any obj.
        /// The new top is reported before removal: the entry below, or SceneSubType.None when the
        /// stack becomes empty.
        /// </summary>
        public void pop(DialogBase obj)
        {
            if ((obj as DialogBase) == this.peek())
            {
                if (MonoSingleton<DialogMenuManager>.hasInstance())
                {
                    if (_dialogObjects.Count > 1)
                    {
                        int last = _dialogObjects.Count - 1;
                        DialogBase prevObj = this._dialogObjects[last - 1];
                        MonoSingleton<DialogMenuManager>.instance.setNextMenu(prevObj.menuType);
                    }
                    else
                    {
                        MonoSingleton<DialogMenuManager>.instance.setNextMenu(SceneSubType.None);
                    }
                }

                obj.onDeactivateDialogMenu();
                obj.activate(false);
                this._dialogObjects.RemoveAt(_dialogObjects.Count - 1);
                // Reactivates the exposed dialog and tells it that it is back from another menu.
                this.focusObject();
                this.monitor();
            }

            // Input returns only with at most one dialog and no popup, and only in the square or
            // an unfinished play session, with isSquare passed as the second flag.
            if (_dialogObjects.Count <= 1 && !this.hasOpenedPopup())
            {
                if (!MonoSingleton<InputManager>.hasInstance())
                {
                    return;
                }

                bool isSquare = MonoSingleton<SquareManager>.hasInstance();
                if (isSquare || (MonoSingleton<PlayManager>.hasInstance()
                    && !MonoSingleton<PlayManager>.instance.isFinished))
                {
                    MonoSingleton<InputManager>.instance.setEventHandlers(true, isSquare);

                    // This is reached when PlayManager exists without SquareManager, so the
                    // instance is read only when isSquare is true.
                    SquareManager square = isSquare ? MonoSingleton<SquareManager>.instance : null;
                    if (null != square && square.isGuildHall)
                    {
                        square.guildHallItemController.refreshAllItems();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless before is the top and after is not. Dialogs below are untouched:
        /// unlike push it sends no closedByOtherMenu, and unlike pop it sends no
        /// backFromOtherDialogMenu.
        /// </summary>
        public void swap(DialogBase before, DialogBase after)
        {
            if ((before as DialogBase) == this.peek() && (after as DialogBase) != peek())
            {
                if (MonoSingleton<DialogMenuManager>.hasInstance())
                {
                    MonoSingleton<DialogMenuManager>.instance.setNextMenu(after.menuType);
                }

                before.onDeactivateDialogMenu();
                before.activate(false);
                this._dialogObjects.RemoveAt(_dialogObjects.Count - 1);
                this._dialogObjects.Add(after);
                after.activate(true);
                after.onActivateDialogMenu();

                if (this._dialogObjects.Count > 1 || this.hasOpenedPopup())
                {
                    if (MonoSingleton<InputManager>.hasInstance())
                    {
                        MonoSingleton<InputManager>.instance.setEventHandlers(false, false);
                    }
                }

                this.monitor();
            }
        }

        /// <summary>
        /// GUI popups belong to the top dialog; with no dialog open the push is refused and false
        /// is returned.
        /// </summary>
        public bool pushGUIPopup(GUIDepthObject obj)
        {
            DialogBase last = this.peek();
            if (last != null)
            {
                return last.pushGUIPopup(obj);
            }

            return false;
        }

        public void popGUIPopup(GUIDepthObject obj)
        {
            DialogBase last = this.peek();
            if (null != last)
            {
                last.popGUIPopup(obj);
            }
        }

        public bool checkLastPopup(GUIDepthObject obj)
        {
            DialogBase last = this.peek();
            if (null != last)
            {
                return last.checkLastPopup(obj);
            }

            return false;
        }

        public void swapLastTwoPopups()
        {
            DialogBase last = this.peek();
            if (null != last)
            {
                last.swapLastTwoPopups();
            }
        }

        void focusObject()
        {
            DialogBase obj = this.peek();
            if (obj != null)
            {
                obj.activate(true);
                obj.onActivateDialogMenu();
                obj.backFromOtherDialogMenu();
            }
        }

        /// <summary>
        /// Returns null for an empty stack, which callers check or compare against.
        /// </summary>
        DialogBase peek()
        {
            return _dialogObjects.Count > 0 ? _dialogObjects[_dialogObjects.Count - 1] : null;
        }

        void monitor()
        {
        }
    }
}
