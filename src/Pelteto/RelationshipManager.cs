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
        /// Every relationship of the table is listed; one is activatable once the account holds a
        /// supporter of each of its members' npc groups.
        /// </summary>
        public void checkAllRelationshipActivatable()
        {
            List<Supporter> supporters = Singleton<Account>.instance.supporterValues;
            foreach (RelationshipTemplate template in BaseDataTable<RelationshipTable, RelationshipTemplate, DataCode.Value>.instance.templates)
            {
                RelationshipInfo info;
                if (!_relationships.TryGetValue(template.relationshipCode, out info))
                {
                    info = new RelationshipInfo();
                    info.relationshipCode = template.relationshipCode;
                    _relationships.Add(info.relationshipCode, info);
                }
                info.isActivatable = template.npcGroups.TrueForAll(group => supporters.Exists(s => (uint)NpcCode.getNpcGroupCode(s.dataCode) == group));
            }
        }
    }
}
