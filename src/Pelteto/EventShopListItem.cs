using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One open event in the event shop list: its name and banner; a click opens its shop.
    /// </summary>
    public class EventShopListItem : MonoBehaviour
    {
        [SerializeField] private UILabel shopName;
        [SerializeField] private UITexture banner;

        public Action<DataCode.Value> Callback;

        private DataCode.Value _groupCode;

        public void setItem(DataCode.Value groupCode)
        {
            _groupCode = groupCode;
            shopName.text = L10n.getDataCodeName(groupCode);
        }

        public DataCode.Value getGroupCode()
        {
            return _groupCode;
        }

        public void setTexture(Texture texture)
        {
            banner.mainTexture = texture;
        }

        public void gevClicked()
        {
            if (Callback != null)
            {
                Callback(_groupCode);
            }
        }
    }
}
