namespace Schemas {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class loadingtip_t {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint loadingtip_code;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float rate;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string texture;
    }
}
