/*
 * Rebuilds its rows every time it is enabled, one per hidden stage of the active avatar whose
 * expiry has not passed, each labelled with the stage's name. A row's button calls select with its
 * own code, which closes the popup and then raises changeCenter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// Lists the avatar's hidden stages that have not expired; choosing one raises changeCenter
    /// with its code and closes the list.
    /// </summary>
    public class HiddenStageListPopup : MonoBehaviour
    {
        [SerializeField] private GridController gridCtrlr;

        public event Action<DataCode.Value> changeCenter;

        void OnEnable()
        {
            gridCtrlr.removeAllItem();

            foreach (KeyValuePair<DataCode.Value, HiddenStageInfo> pair in Account.instance.activeAvatar.hiddenStages)
            {
                if (DateTimeUtil.isExpired(pair.Value.expireTime))
                {
                    continue;
                }

                // Copied to a local so each row's click handler keeps its own stage code.
                DataCode.Value hiddenStageCode = pair.Key;
                GameObject row = gridCtrlr.addItem(false);
                row.GetComponentInChildren<UILabel>().text = L10n.getDataCodeName(hiddenStageCode);
                row.GetComponentInChildren<UIButton>().onClick.Add(new EventDelegate(() => select(hiddenStageCode)));
            }

            gridCtrlr.reposition();
        }

        void select(DataCode.Value hiddenStageCode)
        {
            gevClose();
            // With no listener, choosing a row only closes the popup.
            if (changeCenter != null)
            {
                changeCenter(hiddenStageCode);
            }
        }

        public void gevClose()
        {
            gameObject.SetActive(false);
        }
    }
}
