/*
 * Shows one guild mark choice with a highlight object. The owner calls setInitValue to set it up.
 * A click through gevToggleSelection lights the highlight and reports the sprite name and index.
 * setSelection sets or clears the highlight without raising the event.
 */
using UnityEngine;
using System;

namespace Pelteto {
    public class DialogGuildMarkListItem : MonoBehaviour {
        public static readonly string baseGuildMarkName = "Guildmark";

        public event Action<string, int> eventIsSelected = delegate(string spriteName, int index) { };

        [SerializeField]
        private UISprite markIcon;
        [SerializeField]
        private GameObject activeObject;

        private int _index = -1;
        private bool isSelected;

        public UISprite markSprite { get { return markIcon; } }

        void OnEnable () {
            activeObject.SetActive(isSelected);
        }

        public void setInitValue(int index, string selectedName) {
            _index = index;

            // The index is zero-based but the name is one-based and zero-padded to two digits, so
            // index 0 gives Guildmark01 and index 11 gives Guildmark12.
            markIcon.spriteName = string.Format("{0}{1:D2}", baseGuildMarkName, _index + 1);
            isSelected = 0 == string.Compare(markIcon.spriteName, selectedName);

            activeObject.SetActive(isSelected);
        }

        public void setSelection(bool selection) {
            isSelected = selection;
            activeObject.SetActive(isSelected);
        }

        public void gevToggleSelection() {
            if (isSelected) return;

            isSelected = true;
            activeObject.SetActive(isSelected);
            eventIsSelected(markIcon.spriteName, _index);
        }
    }
}
