using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// One monster slot of the stage info: portrait, element and boss mark of an NPC.
    /// </summary>
    public class GUIMonsterInfo : MonoBehaviour
    {
        public GameObject rootObject;
        public UITexture portrait;
        public UISprite elementIcon;
        public GameObject bossMark;

        public void setInfo(NpcTemplate template)
        {
            rootObject.SetActive(true);
            portrait.mainTexture = MonoSingleton<ResourceManager>.instance.loadCardIconTexture(template.iconName);
            elementIcon.spriteName = Elements.getIconName(template.elementType);
            bossMark.SetActive(MonsterGrade.Value.Boss == template.monsterGrade);
        }
    }
}
