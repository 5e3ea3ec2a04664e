/*
 * Classifies party types by enum ranges: the count properties walk each category's enum values,
 * and the is-methods check a value against a Min-to-Boundary range.
 */
using UnityEngine;

namespace Pelteto {
    public static class PartyDef {
        public const int maxNormalPartyMemberCount = 2;
        public const int maxRaidPartyMemberCount = 5;

        /// <summary>
        /// Recounted on each read by stepping the enum from NormalParty1 to just before
        /// NormalPartyBoundary, so it equals the difference of their values: 5 and 8 give 3, and it
        /// is 0 when NormalParty1 is not below the boundary.
        /// </summary>
        public static int maxNormalPartyCount {
            get {
                int count = 0;

                for ( PartyType type = PartyType.NormalParty1; type < PartyType.NormalPartyBoundary; type++ ) {
                    ++count;
                }

                return count;
            }
        }

        public static int maxRaidPartyCount {
            get {
                int count = 0;

                for ( PartyType type = PartyType.RaidParty1; type < PartyType.RaidPartyBoundary; type++ ) {
                    ++count;
                }

                return count;
            }
        }

        public static int maxTotalWarPartyCount {
            get {
                int count = 0;

                for ( PartyType type = PartyType.TotalWarParty1; type < PartyType.TotalWarPartyBoundary; type++ ) {
                    ++count;
                }

                return count;
            }
        }

        public static bool isNormalParty( PartyType partyType ) {
            return ( PartyType.NormalPartyMin <= partyType && partyType < PartyType.NormalPartyBoundary );
        }

        public static bool isRaidParty( PartyType partyType ) {
            return ( PartyType.RaidPartyMin <= partyType && partyType < PartyType.RaidPartyBoundary );
        }

        public static bool isTotalWarParty( PartyType partyType ) {
            return ( PartyType.TotalWarPartyMin <= partyType && partyType < PartyType.TotalWarPartyBoundary );
        }

        /// <summary>
        /// Uses its own GuildTotalWar Min and Boundary, a range separate from the one
        /// isTotalWarParty checks.
        /// </summary>
        public static bool isGuildTotalWarParty( PartyType partyType ) {
            return PartyType.GuildTotalWarPartyMin <= partyType && partyType < PartyType.GuildTotalWarPartyBoundary;
        }

        /// <summary>
        /// Only the normal and raid categories are compared, so two total-war parties or two guild
        /// total-war parties return false.
        /// </summary>
        public static bool isSameCategory( PartyType partyType1, PartyType partyType2 ) {
            return ( ( isNormalParty( partyType1 ) && isNormalParty( partyType2 ) ) || ( isRaidParty( partyType1 ) && isRaidParty( partyType2 ) ) );
        }
    }
}
