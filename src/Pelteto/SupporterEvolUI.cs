/*
 * Groups the supporter evolution widgets so they can be assigned as one serialized field.
 * activateRepresentativeButton switches the representative button between its enabled and disabled
 * sprite and turns its collider on or off to match.
 */
using System;
using UnityEngine;

namespace Pelteto
{
    [Serializable]
    public struct SupporterEvolUI
    {
        public UILabel supporterCardAmount;
        public UIProgressBar supporterCardRatio;
        public UILabel evolBtnLabel;
        public UIButton evolBtn;
        public GameObject evoluteAble;
        public GameObject newIcon;
        public UIButton representativeButton;
        public string enableButtonSprite;
        public string disableButtonSprite;

        public void activateRepresentativeButton(bool isActive)
        {
            // The collider is toggled with the sprite so a button shown as disabled cannot be
            // tapped.
            var collider = representativeButton.GetComponent<Collider>();
            if (isActive)
            {
                representativeButton.normalSprite = enableButtonSprite;
                collider.enabled = true;
            }
            else
            {
                representativeButton.normalSprite = disableButtonSprite;
                collider.enabled = false;
            }
        }
    }
}
