// Stand-in for NGUI (Unity UI plug-in): UIInput, a text field; it holds its value (cut at the character limit), default text and validator.
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    public OnValidate onValidate;
    public int characterLimit;
    public string defaultText;

    string mValue = "";

    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            mValue = v;
        }
    }
}
