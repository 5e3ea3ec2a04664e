/*
 * Makes an auto-skill slot draggable and drops it onto another slot. A drag starts only when at
 * most one finger is touching. On release the item always snaps back to where it started. A drop
 * onto another such slot passes both slot indexes to AutoSkillSettingController.changeSkillNumber.
 */
namespace Pelteto {
    using Ionic.Zip;
    using Newtonsoft.Json;
    using Pelteto;
    using System.Security.Cryptography;
    using System.Xml.Serialization;
    using UnityEngine;
    using UnityEngine.Purchasing;

    public class AutoSkillDragDropItem : UIDragDropItem {
        private Vector3 _prevPos;
        public ButtonIndexer index;
        protected override void OnDragStart() {
            // With two or more touches the drag is ignored, so _prevPos is recorded only when a
            // drag actually begins.
            if (Input.touchCount <= 1) {
                this._prevPos = base.gameObject.transform.position;
                base.OnDragStart();
            }
        }

        protected override void OnDragDropRelease(GameObject surface) {
            // A surface counts as a target only if it or one of its parents carries an
            // AutoSkillDragDropItem. A null surface gives no target.
            AutoSkillDragDropItem item = !surface ? null : NGUITools.FindInParents<AutoSkillDragDropItem>(surface);
            // The position is restored before the drop is handled, so the item returns to its
            // start whether or not it landed on a valid target.
            base.gameObject.transform.position = this._prevPos;
            if (item != null) {
                // The index is read from the surface object itself, not from the ancestor found
                // above, so the surface must carry a ButtonIndexer.
                int idx = surface.GetComponent<ButtonIndexer>().index;
                MonoSingleton<AutoSkillSettingController>.instance.changeSkillNumber(this.index.index, idx);
            }
            base.OnDragDropRelease(surface);
        }
    }
}
