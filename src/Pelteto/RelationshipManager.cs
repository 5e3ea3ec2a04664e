using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The account's supporter relationships by code, as the server lists them.
    /// </summary>
    public class RelationshipManager
    {
        private Dictionary<DataCode.Value, RelationshipInfo> _relationships = new Dictionary<DataCode.Value, RelationshipInfo>();

        public Dictionary<DataCode.Value, RelationshipInfo> relationships { get { return _relationships; } }

        /// <summary>
        /// The listed codes are the activated relationships; any other kept entry is turned off.
        /// </summary>
        public void initRelationships(HashSet<DataCode.Value> activatedCodes)
        {
            foreach (RelationshipInfo info in _relationships.Values)
            {
                info.isActivated = activatedCodes.Contains(info.relationshipCode);
            }
            foreach (DataCode.Value code in activatedCodes)
            {
                if (!_relationships.ContainsKey(code))
                {
                    RelationshipInfo info = new RelationshipInfo();
                    info.relationshipCode = code;
                    info.isActivated = true;
                    _relationships.Add(code, info);
                }
            }
        }

        /// <summary>
        /// With no table of members on the client, a relationship counts as activatable once the
        /// server reports it active.
        /// </summary>
        public void checkAllRelationshipActivatable()
        {
            foreach (RelationshipInfo info in _relationships.Values)
            {
                info.isActivatable = info.isActivated;
            }
        }
    }
}
