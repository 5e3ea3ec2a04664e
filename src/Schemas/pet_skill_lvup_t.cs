namespace Schemas {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class pet_skill_lvup_t {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint Index;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint PetGrade;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint FromLevel;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float success_prob;
    }
}
