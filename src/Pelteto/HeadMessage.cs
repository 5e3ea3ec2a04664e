using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// The name plate over a character's head.
    /// </summary>
    public class HeadMessage : MonoBehaviour
    {
        [SerializeField] private UILabel accountNicknameLabel;

        public string accountNickname { get { return accountNicknameLabel.text; } }

        public void hide()
        {
            gameObject.SetActive(false);
        }
    }
}
