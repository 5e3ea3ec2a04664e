using System;
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Drop-down of parties: shows the current party and hands a picked one to the owner.
    /// </summary>
    public class PartySelectPopupList : MonoBehaviour
    {
        [SerializeField] UILabel partyLabel;

        PartyType _partyType;
        Action<PartyType> _onSelect;

        public void setPartyType(PartyType partyType)
        {
            _partyType = partyType;
            if (partyLabel != null)
            {
                partyLabel.text = getPartyNumber(partyType).ToString();
            }
        }

        public void setSelectParty(Action<PartyType> onSelect)
        {
            _onSelect = onSelect;
        }

        // Entry n (1-based) of the list, in the same group as the current party.
        public void selectParty(int number)
        {
            var partyType = (PartyType)((int)_partyType - getPartyNumber(_partyType) + number);
            setPartyType(partyType);
            if (_onSelect != null)
            {
                _onSelect(partyType);
            }
        }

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
