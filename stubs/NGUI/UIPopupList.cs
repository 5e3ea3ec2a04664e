// Stand-in for NGUI (Unity UI plug-in): UIPopupList, a drop-down list; it holds the chosen value.
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
    public string value;
}
