/*
 * Binds one equipment selection template to a list entry's label and icon widgets, and hands that
 * template back to listeners when the entry is clicked. updateItem stores the template and fills
 * the icon and name. setItemInfoByLevel, setItemName and gevClicked all read the stored template,
 * so updateItem must run before them.
 */
namespace Pelteto
{
    using System;
    using UnityEngine;

    public class EquipSelectionItem : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Starts with an empty handler, so gevClicked can raise the event even when nothing has
        /// subscribed.
        /// </summary>
        public event Action<EquipSelectionTemplate> eventCallBack = (EquipSelectionTemplate template) => { };

        [SerializeField]
        private GUIEquipSelectionItem guiLinker;

        private EquipSelectionTemplate _equipSelectionTemplate = null;

        public void updateItem(EquipSelectionTemplate template)
        {
            _equipSelectionTemplate = template;
            setItemSprite(template);
            setItemName();
        }

        public void setItemInfoByLevel(int level)
        {
            // The localized name acts as a format string, and the level fills its {0} placeholder.
            guiLinker.title.text = string.Format(L10n.getDataCodeName(_equipSelectionTemplate.code), level);
        }
        public void setItemName()
        {
            guiLinker.itemName.text = L10n.getDataCodeDesc(_equipSelectionTemplate.code);
        }

        void setItemSprite(EquipSelectionTemplate template)
        {
            // The atlas is loaded by name before the sprite name is set, so the sprite is looked
            // up in that atlas.
            guiLinker.itemIcon.atlas = MonoSingleton<ResourceManager>.instance.loadAtlas(template.atlasName);
            guiLinker.itemIcon.spriteName = template.iconName;
        }

        public void gevClicked()
        {
            eventCallBack(_equipSelectionTemplate);
        }

        [Serializable]
        public struct GUIEquipSelectionItem
        {
            public UILabel title;
            public UISprite itemIcon;
            public UILabel itemName;
        }

    }
}
