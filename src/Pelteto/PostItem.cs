using UnityEngine;
using Pelteto.Protocol;

namespace Pelteto
{
    /// <summary>
    /// One post of the mailbox; the selection popups read its post to claim the coupon it holds.
    /// </summary>
    public class PostItem : MonoBehaviour
    {
        public PostData postData;
    }
}
