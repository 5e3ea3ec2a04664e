/*
 * Builds NGUI-coloured pet labels, each in the item grade colour: the pet's localised name, a
 * grade-plus-pet title, and the grade text inserted into the pet open-grade message. It also
 * builds a grade sprite name.
 */
using Pelteto;
using UnityEngine;

namespace ContentHelper
{
    public static class Pet
    {
        public static string getPetName(PetData petData)
        {
            // The pet's numeric grade is cast straight to ItemGrade.Value, so both must use the
            // same numbering.
            ItemGrade.Value grade = (Pelteto.ItemGrade.Value)petData.grade;
            
            return Pelteto.Colors.makeColorNGUIText(L10n.getDataCodeName(petData.getNpcCode()), Pelteto.Colors.getGradeColor(grade));
        }

        public static string getPetGradeName(int grade)
        {
            ItemGrade.Value itemGrade = (Pelteto.ItemGrade.Value)grade;
            return Pelteto.Colors.makeColorNGUIText(string.Format("{0} {1}", Pelteto.ItemGrade.getText(itemGrade), L10n.getText("txt_ui_pet")), Pelteto.Colors.getGradeColor(itemGrade));
        }

        public static string petDefaltOption(ItemGrade.Value grade)
        {
            UnityEngine.Color textColor = Pelteto.Colors.getGradeColor(grade);
            string str = string.Empty;
            // Only the five named grades produce text; any other grade leaves str empty, so the
            // message is formatted with an empty grade.
            switch (grade)
            {
                
                case Pelteto.ItemGrade.Value.Normal:
                    {
                        str = Pelteto.Colors.makeColorNGUIText(L10n.getText("txt_itemgrade_normal"), textColor);
                    }
                    break;
                case Pelteto.ItemGrade.Value.Masterpiece:
                    {
                        str = Pelteto.Colors.makeColorNGUIText(L10n.getText("txt_itemgrade_masterpiece"), textColor);
                    }
                    break;
                case Pelteto.ItemGrade.Value.Artifact:
                    {
                        str = Pelteto.Colors.makeColorNGUIText(L10n.getText("txt_itemgrade_artifact"), textColor);
                    }
                    break;
                case Pelteto.ItemGrade.Value.Legend:
                    {
                        str = Pelteto.Colors.makeColorNGUIText(L10n.getText("txt_itemgrade_legend"), textColor);
                    }
                    break;
                case Pelteto.ItemGrade.Value.Mythic:
                    {
                        str = Pelteto.Colors.makeColorNGUIText(L10n.getText("txt_itemgrade_mythic"), textColor);
                    }
                    break;
            }
            return string.Format(L10n.getText("txt_ui_pet_opengrade"), str);
        }

        static public string getPetGradeSpriteName(PetData petData)
        {
            if (petData == null)
                return string.Empty;

            // Appends the raw grade number, so grade 3 gives "C_ItemGrade03"; a null pet gives an
            // empty name.
            return "C_ItemGrade0" + petData.grade;
        }                
    }
}
