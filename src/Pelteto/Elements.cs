/*
 * Classifies element types: isValid checks the range from neutral up to boundary,
 * checkElementalBonus decides whether an attacking element beats or loses to the target's, and the
 * two icon methods return the same sprite name for each element.
 */
using UnityEngine;

namespace Pelteto {
    public static class Elements {
        public static bool isValid(ElementType value) {
            if ( ElementType.neutral <= value && value < ElementType.boundary ) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Fire, water, wind and earth form a loop: fire beats wind, wind beats earth, earth beats
        /// water and water beats fire, and each loses to the one that beats it. Swapping the
        /// arguments therefore turns advantage into disadvantage, so fire against wind is advantage
        /// and wind against fire is disadvantage. Light and darkness only ever give advantage
        /// against each other. Equal elements, neutral, none and any other pair return none. Each
        /// check returns early, and no two checks match the same effect, so their order does not
        /// matter.
        /// </summary>
        public static ElementBonus checkElementalBonus(ElementType effect, ElementType castee) {
            // 불은 바람에 강하고 물에 약하다

            if ( effect == ElementType.fire ) {
                if ( castee == ElementType.wind ) {
                    return ElementBonus.advantage;
                } else if ( castee == ElementType.water ) {
                    return ElementBonus.disadvantage;
                }
            }

            // 물은 불에 강하고 땅에 약하다

            if ( effect == ElementType.water ) {
                if ( castee == ElementType.fire ) {
                    return ElementBonus.advantage;
                } else if ( castee == ElementType.earth ) {
                    return ElementBonus.disadvantage;
                }
            }
        
            // 바람은 땅에 강하고 불에 약하다

            if ( effect == ElementType.wind ) {
                if ( castee == ElementType.earth ) {
                    return ElementBonus.advantage;
                } else if ( castee == ElementType.fire ) {
                    return ElementBonus.disadvantage;
                }
            }
        
            // 땅은 물에 강하고 바람에 약하다
        
            if ( effect == ElementType.earth ) {
                if ( castee == ElementType.water ) {
                    return ElementBonus.advantage;
                } else if ( castee == ElementType.wind ) {
                    return ElementBonus.disadvantage;
                }
            }
        
            // 빛과 어둠은 서로에게 강하다
            if ( effect == ElementType.light && castee == ElementType.darkness ) {
                return ElementBonus.advantage;
            }
        
            if ( effect == ElementType.darkness && castee == ElementType.light ) {
                return ElementBonus.advantage;
            }
        
            return ElementBonus.none;
        }

        /// <summary>
        /// Neutral maps to "A_Physics" and none to an empty string, while values outside the listed
        /// cases, such as boundary, return null, so callers need to handle both.
        /// </summary>
        public static string getIconName(ElementType type) {
            switch ( type ) {
                case ElementType.neutral:
                    return "A_Physics";
                case ElementType.fire:
                    return "A_Fire";
                case ElementType.water:
                    return "A_Water";
                case ElementType.wind:
                    return "A_Wind";
                case ElementType.earth:
                    return "A_Earth";
                case ElementType.light:
                    return "A_Light";
                case ElementType.darkness:
                    return "A_Dark";
                case ElementType.none:
                    return string.Empty;
            }

            return null;
        }

        /// <summary>
        /// Returns the same names as getIconName for every value, including an empty string for
        /// none and null otherwise.
        /// </summary>
        public static string getIconNameAvatarCard( ElementType type ) 
		{
			switch ( type ) {
				case ElementType.neutral:
					return "A_Physics";
				case ElementType.fire:
					return "A_Fire";
				case ElementType.water:
					return "A_Water";
				case ElementType.wind:
					return "A_Wind";
				case ElementType.earth:
					return "A_Earth";
				case ElementType.light:
					return "A_Light";
				case ElementType.darkness:
					return "A_Dark";
				case ElementType.none:
					return string.Empty;
			}

			return null;
		}
	}
}
