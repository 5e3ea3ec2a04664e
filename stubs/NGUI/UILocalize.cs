// Stand-in for NGUI (Unity UI plug-in): UILocalize, sets the text of the label on its object from Localization by key when enabled.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
    public string key;

    void OnEnable()
    {
        if (string.IsNullOrEmpty(key)) return;
        UILabel label = GetComponent<UILabel>();
        if (label != null) label.text = Localization.Get(key);
    }
}
