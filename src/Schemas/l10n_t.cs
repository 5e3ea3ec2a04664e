namespace Schemas {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class l10n_t {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint data_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string desc;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string sub_desc;
    }
}
