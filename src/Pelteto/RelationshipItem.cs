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

        private RelationshipInfo _info;
        private Action _refreshList;

        public void setRelationshipInfo(RelationshipInfo info)
        {
            _info = info;
            activatableMark.SetActive(info.isActivatable);
        }

        /// <summary>
        /// Kept to rebuild the list once this relationship changes.
        /// </summary>
        public void setRefreshList(Action refreshList)
        {
            _refreshList = refreshList;
        }
    }
}
