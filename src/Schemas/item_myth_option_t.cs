namespace Schemas {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class item_myth_option_t {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint index;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint equip_category;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint group_id;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint info_equip_option_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint addition_rate;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint addition_material1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint material_amount1;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint addition_material2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint material_amount2;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint gold_cost;
    }
}
