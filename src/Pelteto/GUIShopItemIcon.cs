/*
 * Holds a shop slot's widgets, linked in the prefab and filled by other code: badges, icon and
 * texts, single or main and sub payment displays, progress bars with their labels, and two sets of
 * description layout values.
 */
using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Widgets of the screen, linked in the prefab, that its script fills.
    /// </summary>
    public class GUIShopItemIcon : MonoBehaviour
    {
        public GameObject      packageDetailInfoButton;
        public GameObject      newIcon;
        public GameObject      hotProduct;
        public GameObject      limitedTimeProduct;
        public GameObject      saleProduct;
        public UISprite        itemIcon;
        public UILabel         itemName;
        public UILabel         itemDesc;
        public GameObject      singlePaymentObject;
        public GameObject      multiPaymentObject;
        public GUIPaymentInfo  singlePaymentInfo;
        public PaymentOffset[] singlePaymentOffset;
        public GUIPaymentInfo  mainPaymentInfo;
        public GUIPaymentInfo  subPaymentInfo;
        public GameObject      freeSummon;
        /// <summary>
        /// Pivot, height and y position for the description when a progress bar shows; the three
        /// _NoProgressBar fields below hold the other layout.
        /// </summary>
        public UIWidget.Pivot  itemDescPivot_WithProgressBar;
        public int             itemDescHeight_WithProgressBar;
        public float           itemDescPosY_WithProgressBar;
        public UIWidget.Pivot  itemDescPivot_NoProgressBar;
        public int             itemDescHeight_NoProgressBar;
        public float           itemDescPosY_NoProgressBar;
        public UIProgressBar   limitedTimeProgress;
        public UILabel         limitedTimeLabel;
        public UIProgressBar   saleTimeProgress;
        public UILabel         saleTimeLabel;
        public UILabel         saleRatioLabel;
        public UIProgressBar   timeProgress;
        public UILabel         freeTime;

        /// <summary>
        /// Serializable so a list of payment method and offset pairs can be edited in the
        /// inspector.
        /// </summary>
        [Serializable]
        public class PaymentOffset
        {
            public PaymentMethod paymentMethod;
            public Vector2 offset;
        }
    }
}
