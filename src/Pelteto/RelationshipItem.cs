using System;
using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// One relationship row; the activate mark shows while the relationship can be activated.
    /// </summary>
    public class RelationshipItem : MonoBehaviour
    {
        [SerializeField] private GameObject activatableMark;
        [SerializeField] private UILabel nameLabel;
        [SerializeField] private UILabel stateLabel;

        private RelationshipInfo _info;
        private Action _refreshList;

        public void setRelationshipInfo(RelationshipInfo info)
        {
            _info = info;
            activatableMark.SetActive(info.isActivatable);
            nameLabel.text = L10n.getDataCodeName(info.relationshipCode);
            stateLabel.text = L10n.getText(info.isActivated ? "txt_ui_relationship_activated" : info.isActivatable ? "txt_ui_relationship_activatable" : "txt_ui_relationship_deactivated");
        }

        /// <summary>
        /// Kept to rebuild the list once this relationship changes.
        /// </summary>
        public void setRefreshList(Action refreshList)
        {
            _refreshList = refreshList;
        }

        /// <summary>
        /// The activate button: the server turns the relationship on, and the list is rebuilt with it active.
        /// </summary>
        public void gevActivate()
        {
            Account account = Singleton<Account>.instance;
            SessionManager.instance.activateRelationship(account.id, _info.relationshipCode, (result, value, retryCallback) =>
            {
                if (!SessionManager.isOK(result))
                {
                    SessionManager.instance.requestErrorAction(result, retryCallback);
                    return;
                }
                _info.isActivated = true;
                _refreshList();
            });
        }
    }
}
