/*
 * Ties a popup object to the top dialog's popup stack through Unity lifecycle callbacks. Enabling
 * pushes it, and disabling or destruction pops it; pushEvent is raised only when the push is
 * accepted, and popEvent is raised each time. activate shows or hides the object either with
 * SetActive, which itself triggers those callbacks, or by zeroing and restoring its local scale,
 * which does not.
 */
namespace Pelteto
{
    using System;
    using UnityEngine;
    public class GUIDepthObject : MonoBehaviour
    {

        public Action closeEvent;

        public bool doNotClosePrevObject = false;

        public bool activateByScale = false;

        public event System.Action pushEvent;
        public event System.Action popEvent;

        /// <summary>
        /// Scale restored by activate(true); it is set in Awake so that showing the object before
        /// any hide restores the authored scale.
        /// </summary>
        Vector3 _oldLocalScale = Vector.zero3;

        void Awake()
        {
            _oldLocalScale = transform.localScale;
        }

        void OnEnable()
        {
            if (Singleton<DialogBaseOrderController>.hasInstance() && Singleton<DialogBaseOrderController>.instance.pushGUIPopup(this))
            {
                if (null != pushEvent)
                    pushEvent();
            }
        }

        void OnDisable()
        {
            if (null!=popEvent)
                popEvent();

            if (Singleton<DialogBaseOrderController>.hasInstance())
            {
                Singleton<DialogBaseOrderController>.instance.popGUIPopup(this);
            }
        }

        void OnDestroy()
        {
            if (null != popEvent)
                popEvent();

            if (Singleton<DialogBaseOrderController>.hasInstance())
            {
                Singleton<DialogBaseOrderController>.instance.popGUIPopup(this);
            }
        }

        public void activate(bool on)
        {
            if (this.activateByScale)
            {
                if (on)
                {
                    this.transform.localScale = this._oldLocalScale;
                }
                else
                {
                    this._oldLocalScale = this.transform.localScale;
                    this.transform.localScale = Vector.zero3;
                }
            }
            else
            {
                this.gameObject.SetActive(on);
            }
        }

        /// <summary>
        /// A set closeEvent replaces the default close, which only deactivates the object.
        /// </summary>
        public void closeGUIObject()
        {
            if (null != closeEvent)
            {
                this.closeEvent();
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
    }
}
