/*
 * Shows a party's number on a label and stores the callback the owner wants run when a party is
 * picked.
 */
using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Drop-down of parties: shows the current party and keeps the owner's callback for a pick.
    /// </summary>
    public class PartySelectPopupList : MonoBehaviour
    {
        [SerializeField] UILabel partyLabel;

        Action<PartyType> _onSelect;

        public void setPartyType(PartyType partyType)
        {
            if (partyLabel != null)
            {
                // Does nothing when no label is assigned, so an incomplete prefab does not throw
                // here.
                partyLabel.text = getPartyNumber(partyType).ToString();
            }
        }

        public void setSelectParty(Action<PartyType> onSelect)
        {
            // Each call replaces the earlier callback rather than adding to it.
            _onSelect = onSelect;
        }

        /// <summary>
        /// Turns a party type into its 1-based number within its kind by subtracting that kind's
        /// first value. For example, RaidParty1 gives 1 and the value two after it gives 3. Any
        /// type that is not normal, raid or total war is counted from GuildTotalWarParty1.
        /// </summary>
        static int getPartyNumber(PartyType partyType)
        {
            if (PartyDef.isNormalParty(partyType))
            {
                return partyType - PartyType.NormalParty1 + 1;
            }
            if (PartyDef.isRaidParty(partyType))
            {
                return partyType - PartyType.RaidParty1 + 1;
            }
            if (PartyDef.isTotalWarParty(partyType))
            {
                return partyType - PartyType.TotalWarParty1 + 1;
            }
            return partyType - PartyType.GuildTotalWarParty1 + 1;
        }
    }
}
