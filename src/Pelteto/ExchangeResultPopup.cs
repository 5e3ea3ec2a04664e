/*
 * Fills and shows an exchange result. setExchanges sets every label and icon from the caller's
 * values and then shows the popup, and gevClose hides it. Icons come from the item codes' atlases
 * and icon names, and amounts are formatted with L10n.toIntString. The texts are shown as given,
 * so the caller passes them already localized.
 */
using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Result of an exchange: what was spent and what was received, with a title, a message and
    /// the text of its close button.
    /// </summary>
    public class ExchangeResultPopup : MonoBehaviour
    {
        [SerializeField] private UILabel title;
        [SerializeField] private UISprite inputIcon;
        [SerializeField] private UILabel inputAmount;
        [SerializeField] private UISprite outputIcon;
        [SerializeField] private UILabel outputAmount;
        [SerializeField] private UILabel buttonLabel;
        [SerializeField] private UILabel message;
        [SerializeField] private UILabel subMessage;

        public void setExchanges(string titleText, DataCode.Value inputCode, DataCode.Value outputCode, int input, int output,
            string buttonText, string messageText, string subMessageText)
        {
            title.text = titleText;
            inputIcon.atlas = ContentHelper.Item.getAtlas(inputCode);
            inputIcon.spriteName = ContentHelper.Item.getIconName(inputCode);
            inputAmount.text = L10n.toIntString(input);
            outputIcon.atlas = ContentHelper.Item.getAtlas(outputCode);
            outputIcon.spriteName = ContentHelper.Item.getIconName(outputCode);
            outputAmount.text = L10n.toIntString(output);
            buttonLabel.text = buttonText;
            message.text = messageText;
            subMessage.text = subMessageText;
            // Shown only after every field is set, so the popup never appears with text from an
            // earlier exchange.
            gameObject.SetActive(true);
        }

        public void gevClose()
        {
            gameObject.SetActive(false);
        }
    }
}
