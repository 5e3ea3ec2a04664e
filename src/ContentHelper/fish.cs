/*
 * Fish payment methods and fish data codes map one to one. The code is the Fish type's lowest data
 * code plus the method's number, and getPaymentMethod reverses this. The code then finds the fish
 * template, whose grade drives the coloured grade label.
 */
using Pelteto;

namespace ContentHelper
{
    public static class Fish
    {
        public static bool isRange(PaymentMethod payMethod)
        {
            // Both ends are inclusive.
            return PaymentMethod.Fish_Start <= payMethod && payMethod <= PaymentMethod.Fish_End;
        }

        public static DataCode.Value getFishCode(PaymentMethod payMethod)
        {
            // Fish is type 27, so its lowest code is 0x1B000000; a method with value 5 gives
            // 0x1B000005.
            return DataCode.getMinDataCode(CodeType.Value.Fish) + (int)payMethod;
        }

        public static PaymentMethod getPaymentMethod(DataCode.Value fishCode)
        {
            return (Pelteto.PaymentMethod)(fishCode - DataCode.getMinDataCode(CodeType.Value.Fish));
        }

        public static Pelteto.ItemGrade.Value getGrade(PaymentMethod paymentMethod)
        {
            FishTemplate template = Pelteto.BaseDataTable<Pelteto.FishTable, Pelteto.FishTemplate, Pelteto.DataCode.Value>.instance.getTemplate(getFishCode(paymentMethod));
            // An unknown fish yields Invalid, which getFishGradeName turns into an empty string.
            if (template == null)
                return Pelteto.ItemGrade.Value.Invalid;

            return (Pelteto.ItemGrade.Value)template.grade;
        }

        public static string getFishGradeName(PaymentMethod paymentMethod)
        {
            Pelteto.ItemGrade.Value grade = getGrade(paymentMethod);
            // Each of the five grades fills the localised fishing-grade template with its grade
            // text and colours it with the grade colour.
            switch (grade)
            {
                case Pelteto.ItemGrade.Value.Normal: return Colors.makeColorNGUIText(string.Format(L10n.getText("txt_ui_fishing_grade_name"), L10n.getText("txt_itemgrade_normal")), Colors.getGradeColor(grade));
                case Pelteto.ItemGrade.Value.Masterpiece: return Colors.makeColorNGUIText(string.Format(L10n.getText("txt_ui_fishing_grade_name"), L10n.getText("txt_itemgrade_masterpiece")), Colors.getGradeColor(grade));
                case Pelteto.ItemGrade.Value.Artifact: return Colors.makeColorNGUIText(string.Format(L10n.getText("txt_ui_fishing_grade_name"), L10n.getText("txt_itemgrade_artifact")), Colors.getGradeColor(grade));
                case Pelteto.ItemGrade.Value.Legend: return Colors.makeColorNGUIText(string.Format(L10n.getText("txt_ui_fishing_grade_name"), L10n.getText("txt_itemgrade_legend")), Colors.getGradeColor(grade));
                case Pelteto.ItemGrade.Value.Mythic: return Colors.makeColorNGUIText(string.Format(L10n.getText("txt_ui_fishing_grade_name"), L10n.getText("txt_itemgrade_mythic")), Colors.getGradeColor(grade));
            }

            return string.Empty;
        }
    }
}
