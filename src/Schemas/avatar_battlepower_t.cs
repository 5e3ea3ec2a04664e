namespace Schemas {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class avatar_battlepower_t {
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint index;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float grade;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float enhance;
    }
}
