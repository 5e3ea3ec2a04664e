using UnityEngine;

namespace Pelteto
{
    /// <summary>
    /// Tooltip with a monster's name, level, element and description, shown beside the object
    /// that was held.
    /// </summary>
    public class MonsterInfoTooltip : MonoBehaviour
    {
        [SerializeField] private UILabel nameLabel;
        [SerializeField] private UILabel levelLabel;
        [SerializeField] private UISprite elementIcon;
        [SerializeField] private UILabel descLabel;

        public void setAndShow(DataCode.Value npcCode, uint level, Transform target, Vector3 offset)
        {
            NpcTemplate template = BaseDataTable<NpcTable, NpcTemplate, DataCode.Value>.instance.getTemplate(npcCode);
            if (template == null)
            {
                setShow(false);
                return;
            }

            nameLabel.text = L10n.getDataCodeName(npcCode);
            levelLabel.text = string.Format("Lv{0}", level);
            elementIcon.spriteName = Elements.getIconName(template.elementType);
            descLabel.text = L10n.getDataCodeDesc(npcCode);

            transform.position = target.position;
            transform.localPosition += offset;
            setShow(true);
        }

        /// <summary>
        /// The monster shown at index of the scene; a boss takes the scene's boss level.
        /// </summary>
        public void setAndShow(SceneTemplate sceneTemplate, int index, Transform target, Vector3 offset)
        {
            DataCode.Value npcCode = sceneTemplate.getAppereanceNpcCode(index);
            uint level = npcCode == sceneTemplate.bossNpcCode ? sceneTemplate.levelBossMonster : sceneTemplate.entry.monster_lv_normal;
            setAndShow(npcCode, level, target, offset);
        }

        public void setShow(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
