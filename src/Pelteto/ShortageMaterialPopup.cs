/*
 * Shows the two extra materials a myth option needs at a given level, each as owned/required. An
 * amount is drawn red when the owned count is below the required one. Owned counts come from the
 * account's mana shard balance for each material code, and required counts from the experience
 * table row for the level.
 */
using System;
using UnityEngine;

namespace Pelteto
{
    public class ShortageMaterialPopup : MonoBehaviour
    {
        [Serializable]
        public class ShortageMaterialGUI
        {
            public MythMaterialGUI material;

            public UILabel materialName1;

            public UILabel materialName2;
        }

        [SerializeField]
        private ShortageMaterialGUI guiLinker;

        /// <summary>
        /// A null template leaves the popup's current contents unchanged.
        /// </summary>
        public void openShortageMaterialPopup(MythOptionTemplate template, int level)
        {
            if (template == null)
            {
                return;
            }

            setMaterialInfo(template, level);
        }

        private void setMaterialInfo(MythOptionTemplate template, int level)
        {
            DataCode.Value additionMaterial = (DataCode.Value) template.additionMaterial1;
            DataCode.Value additionMaterial2 = (DataCode.Value) template.additionMaterial2;
            int manaShard = getManaShard((DataCode.Value) template.additionMaterial1);
            int manaShard2 = getManaShard((DataCode.Value) template.additionMaterial2);
            // Example: required 5 and owned 3 gives "3/5" in red; owned 5 gives "5/5" in white.
            Color color = ((!isShortageMaterial1(template, level)) ? Color.white : Color.red);
            Color color2 = ((!isShortageMaterial2(template, level)) ? Color.white : Color.red);
            ExpTemplate templateByLevel = BaseDataTable<ExpTable, ExpTemplate, int>.instance
                .getTemplateByLevel(level);
            guiLinker.material.materialSprite1.spriteName = ContentHelper.Item.getIconName(additionMaterial);
            guiLinker.material.materialSprite2.spriteName = ContentHelper.Item.getIconName(additionMaterial2);
            guiLinker.materialName1.text = ContentHelper.Item.getItemName(additionMaterial);
            guiLinker.materialName2.text = ContentHelper.Item.getItemName(additionMaterial2);
            guiLinker.material.materialAmount1.text = ContentHelper.Etc.changeNormalColor(
                $"{manaShard}/{templateByLevel.mythMaterialAmount1.ToString()}", color);
            guiLinker.material.materialAmount2.text = ContentHelper.Etc.changeNormalColor(
                $"{manaShard2}/{templateByLevel.mythMaterialAmount2.ToString()}", color2);
        }

        private int getManaShard(DataCode.Value code)
        {
            return Singleton<Account>.instance.getManaShard(code);
        }

        /// <summary>
        /// A material is short only when the level's required amount exceeds what the account owns;
        /// an equal amount is enough.
        /// </summary>
        private bool isShortageMaterial1(MythOptionTemplate template, int level)
        {
            int manaShard = getManaShard((DataCode.Value) template.additionMaterial1);
            ExpTemplate templateByLevel = BaseDataTable<ExpTable, ExpTemplate, int>.instance
                .getTemplateByLevel(level);
            if (templateByLevel.mythMaterialAmount1 > manaShard)
            {
                return true;
            }

            return false;
        }

        private bool isShortageMaterial2(MythOptionTemplate template, int level)
        {
            int manaShard = getManaShard((DataCode.Value) template.additionMaterial2);
            ExpTemplate templateByLevel = BaseDataTable<ExpTable, ExpTemplate, int>.instance
                .getTemplateByLevel(level);
            if (templateByLevel.mythMaterialAmount2 > manaShard)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only hides the popup; its contents stay until the next open.
        /// </summary>
        public void gevClose()
        {
            gameObject.SetActive(false);
        }
    }
}
