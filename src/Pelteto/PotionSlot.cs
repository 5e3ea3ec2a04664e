/*
 * Pairs a potion's GameObject with an ExpPotionItem in one slot holder.
 */
using UnityEngine;

namespace Pelteto
{
  public class PotionSlot {
    public GameObject potionObject;
    public ExpPotionItem potionItem;
  }
}
