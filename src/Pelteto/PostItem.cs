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

        /// <summary>
        /// The row's receive button: the post box claims this post.
        /// </summary>
        public void gevReceive()
        {
            DialogPost dialog = MonoSingleton<DialogMenuManager>.instance.getDialogBase(SceneSubType.PostMenu) as DialogPost;
            dialog.receivePost(postData);
        }
    }
}
