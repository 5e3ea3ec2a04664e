/*
 * Places a tooltip label at one transform's position, re-parents it under another, and shows the
 * localized name of a data code.
 */
using UnityEngine;

namespace Pelteto
{
   public class SimpleTooltip  : MonoBehaviour
   {
      [SerializeField]
      private UILabel        label;

      public void setData( Transform ts, Transform lts, Vector3 offset, DataCode.Value code )
      {
         transform.parent        = ts;
         transform.localPosition = Vector.zero3;
         transform.localScale    = Vector.one3;
            // Re-parenting keeps the world position taken from ts, so offset is applied in the
            // local space of lts.
            transform.parent = lts;
            transform.localPosition += offset;

         label.text = L10n.getDataCodeName( code );
      }

      public void setActive( bool on )
      {
         gameObject.SetActive( on );
      }
   }
}
